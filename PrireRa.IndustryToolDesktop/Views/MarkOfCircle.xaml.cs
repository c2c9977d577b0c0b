/*
 * Code-behind for a circle mark; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
	/// <summary>
	/// MarkOfCircle.xaml 的交互逻辑
	/// </summary>
	public partial class MarkOfCircle : UserControl
	{
		public MarkOfCircle()
		{
			InitializeComponent();
		}
	}
}
