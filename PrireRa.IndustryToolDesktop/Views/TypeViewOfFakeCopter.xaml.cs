/*
 * Code-behind that only loads this view's markup; all content and bindings come from XAML.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// Interaction logic for TypeViewOfFakeCopter.xaml
    /// </summary>
    public partial class TypeViewOfFakeCopter : UserControl
    {
        public TypeViewOfFakeCopter()
        {
            InitializeComponent();
        }
    }
}
