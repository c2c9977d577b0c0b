/*
 * Code-behind that only loads the control's layout from XAML.
 */
using System.Windows.Controls;
namespace PrireRa.IndustryToolDesktop.Views;

public partial class ConnectionSubView2Style4 : UserControl
{
	public ConnectionSubView2Style4()
	{
		InitializeComponent();
	}
}
