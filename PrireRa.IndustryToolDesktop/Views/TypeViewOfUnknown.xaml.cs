using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// Interaction logic for TypeViewOfUnknown.xaml
    /// </summary>
    public partial class TypeViewOfUnknown : UserControl
    {
        public TypeViewOfUnknown()
        {
            // Builds the visual tree from the XAML; named elements exist only afterwards.
            InitializeComponent();
        }
    }
}
