using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// The selected payload's controls on the flight screen (written: FlightControlView4Ex creates it, the first commit has no file for it).
    /// </summary>
    public partial class CameraButtonsView4 : UserControl
    {
        public CameraButtonsView4()
        {
            InitializeComponent();
        }
    }
}
