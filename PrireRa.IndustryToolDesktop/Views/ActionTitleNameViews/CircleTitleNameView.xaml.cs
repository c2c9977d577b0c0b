/*
 * Code-behind for a title view that does nothing beyond loading its XAML layout.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.ActionTitleNameViews
{
    public partial class CircleTitleNameView : UserControl
    {
        public CircleTitleNameView()
        {
            this.InitializeComponent();
        }
    }
}
