/*
 * Code-behind for a user control whose constructor only calls InitializeComponent to load its
 * XAML-defined visual tree.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
	/// <summary>
	/// IntelliBatteryProgressReportView3.xaml 的交互逻辑
	/// </summary>
    public partial class IntelliBatteryProgressReportView3 : UserControl
	{
		public IntelliBatteryProgressReportView3()
		{
			this.InitializeComponent();
		}
	}
}
