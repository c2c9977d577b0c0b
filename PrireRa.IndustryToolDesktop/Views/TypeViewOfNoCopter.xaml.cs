using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// Interaction logic for TypeViewOfNoCopter.xaml
    /// </summary>
    public partial class TypeViewOfNoCopter : UserControl
    {
        public TypeViewOfNoCopter()
        {
            // Builds the visual tree from the XAML; named elements exist only afterwards.
            InitializeComponent();
        }
    }
}
