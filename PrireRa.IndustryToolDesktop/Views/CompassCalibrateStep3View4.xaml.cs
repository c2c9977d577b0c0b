/*
 * Code-behind that only loads the control's layout from XAML.
 */
using System.Windows.Controls;
namespace PrireRa.IndustryToolDesktop.Views;

public partial class CompassCalibrateStep3View4 : UserControl
{
	public CompassCalibrateStep3View4()
	{
		InitializeComponent();
	}
}
