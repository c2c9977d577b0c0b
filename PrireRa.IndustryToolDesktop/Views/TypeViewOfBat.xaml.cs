using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// Interaction logic for TypeViewOfBat.xaml
    /// </summary>
    public partial class TypeViewOfBat : UserControl
    {
        public TypeViewOfBat()
        {
            // Builds the visual tree from the XAML; named elements exist only afterwards.
            InitializeComponent();
        }
    }
}
