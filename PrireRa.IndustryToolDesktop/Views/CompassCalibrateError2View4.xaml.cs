/*
 * Code-behind that only loads the control's layout from XAML.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views;

public partial class CompassCalibrateError2View4 : UserControl
{
	public CompassCalibrateError2View4()
	{
		InitializeComponent();
	}
}
