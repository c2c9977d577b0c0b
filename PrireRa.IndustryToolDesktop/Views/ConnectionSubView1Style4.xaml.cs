/*
 * Code-behind that only loads the control's layout from XAML.
 */
using System.Windows.Controls;
namespace PrireRa.IndustryToolDesktop.Views;

public partial class ConnectionSubView1Style4 : UserControl
{
	public ConnectionSubView1Style4()
	{
		InitializeComponent();
	}
}
