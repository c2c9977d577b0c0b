/*
 * Code-behind that only loads the control's layout from XAML.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views;

public partial class ConnectionView4 : UserControl
{
	public ConnectionView4()
	{
		InitializeComponent();
	}
}
