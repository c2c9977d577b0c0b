/*
 * Code-behind that only loads the control's layout from XAML.
 */
using System.Windows.Controls;
namespace PrireRa.IndustryToolDesktop.Views;

public partial class ConnectionSubView4Style4 : UserControl
{
	public ConnectionSubView4Style4()
	{
		InitializeComponent();
	}
}
