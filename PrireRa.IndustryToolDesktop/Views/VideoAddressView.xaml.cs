/*
 * Code-behind that only loads the control's layout from XAML and adds no behaviour.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;

namespace PrireRa.IndustryToolDesktop.Views;

public partial class VideoAddressView : UserControl
{
	public VideoAddressView()
	{
		InitializeComponent();
	}
}
