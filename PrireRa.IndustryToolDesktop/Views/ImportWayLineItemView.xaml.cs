/*
 * Code-behind that only builds this control's visual tree from its XAML markup when constructed.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
	/// <summary>
	/// ImportWayLineItemView.xaml 的交互逻辑
	/// </summary>
    public partial class ImportWayLineItemView : UserControl
	{
		public ImportWayLineItemView()
		{
			this.InitializeComponent();
		}
	}
}
