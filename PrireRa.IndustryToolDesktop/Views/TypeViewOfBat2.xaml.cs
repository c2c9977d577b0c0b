using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// Interaction logic for TypeViewOfBat2.xaml
    /// </summary>
    public partial class TypeViewOfBat2 : UserControl
    {
        public TypeViewOfBat2()
        {
            // Builds the visual tree from the XAML; named elements exist only afterwards.
            InitializeComponent();
        }
    }
}
