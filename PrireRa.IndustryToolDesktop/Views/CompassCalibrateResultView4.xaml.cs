/*
 * Code-behind that only loads the control's layout from XAML.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views;

public partial class CompassCalibrateResultView4 : UserControl
{
	public CompassCalibrateResultView4()
	{
		InitializeComponent();
	}
}
