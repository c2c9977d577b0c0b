/*
 * Code-behind for a title view whose only work is loading its XAML layout.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.ActionTitleNameViews
{
    public partial class TakeOffTitleNameView : UserControl
    {
        public TakeOffTitleNameView()
        {
            this.InitializeComponent();
        }
    }
}
