using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// Interaction logic for TypeViewOfSkyWay.xaml
    /// </summary>
    public partial class TypeViewOfSkyWay : UserControl
    {
        public TypeViewOfSkyWay()
        {
            // Builds the visual tree from the XAML; named elements exist only afterwards.
            InitializeComponent();
        }
    }
}
