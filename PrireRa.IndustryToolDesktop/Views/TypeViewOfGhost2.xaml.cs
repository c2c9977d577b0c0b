using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// Interaction logic for TypeViewOfGhost2.xaml
    /// </summary>
    public partial class TypeViewOfGhost2 : UserControl
    {
        public TypeViewOfGhost2()
        {
            // Builds the visual tree from the XAML; named elements exist only afterwards.
            InitializeComponent();
        }
    }
}
