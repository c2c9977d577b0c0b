/*
 * Code-behind for a user control whose only work is loading its XAML in the constructor.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    public partial class ImportFavoritePointItemView : UserControl
    {
        public ImportFavoritePointItemView()
        {
            this.InitializeComponent();
        }
    }
}
