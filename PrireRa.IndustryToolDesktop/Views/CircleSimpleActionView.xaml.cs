/*
 * Turns a signed slider value into the width of one of two bars, a speed label and a direction
 * icon. The load handler and slider changes both go through the same width handler.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views;

public partial class CircleSimpleActionView : UserControl
{
	public CircleSimpleActionView()
	{
		InitializeComponent();
		// Runs the handler once after layout, so SliderGrid has a measured width and the bars
		// match the slider's starting value.
		Loaded += CircleSimpleAction_Loaded;
	}

	private void CircleSimpleAction_Loaded(object sender, RoutedEventArgs e)
	{
		BlueViewWidthHandle(TheSlider.Value);
	}

	private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
	{
		BlueViewWidthHandle(e.NewValue);
	}

	private void BlueViewWidthHandle(double sliderValue)
	{
		double actualWidth = SliderGrid.ActualWidth;
		if (sliderValue > 0)
		{
			// Example: value 0.5 on a 200-wide grid gives width 50, a right bar of 36 after the 14
			// offset, and speed text 2.2.
			double width = sliderValue * actualWidth / 2.0;
			LeftSlider.Width = 0.0;
			RightSlider.Width = ((width > 14.0) ? (width - 14.0) : 0.0);
			Speed.Text = (sliderValue * 3.6 + 0.4).ToString();
			Clockwise.Visibility = Visibility.Visible;
			Counterclockwise.Visibility = Visibility.Hidden;
		}
		else
		{
			// Zero lands in this branch, which gives both bars zero width and sets Speed1 to -0.4.
			double width2 = sliderValue * actualWidth / -2.0;
			LeftSlider.Width = ((width2 > 14.0) ? (width2 - 14.0) : 0.0);
			RightSlider.Width = 0.0;
			Speed1.Text = (sliderValue * 3.6 - 0.4).ToString();
			Clockwise.Visibility = Visibility.Hidden;
			Counterclockwise.Visibility = Visibility.Visible;
		}
	}
}
