/*
 * Loads the XAML layout, and a left mouse press on a grid drags the hosting window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace PrireRa.IndustryToolDesktop.Views;

public partial class CompassCalibrateView4 : UserControl
{
	public CompassCalibrateView4()
	{
		InitializeComponent();
	}

	private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
	{
		// If the control has no hosting window, the drag is skipped.
		Window.GetWindow(this)?.DragMove();
	}
}
