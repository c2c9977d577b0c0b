/*
 * Code-behind that only loads this view's markup; all content and bindings come from XAML.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// Interaction logic for TypeViewOfPrireRa184.xaml
    /// </summary>
    public partial class TypeViewOfPrireRa184 : UserControl
    {
        public TypeViewOfPrireRa184()
        {
            InitializeComponent();
        }
    }
}
