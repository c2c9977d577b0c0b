using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// The selected copter's telemetry on the flight screen (written: FlightControlView4Ex creates it, the first commit has no file for it).
    /// </summary>
    public partial class RealtimeInfoView4 : UserControl
    {
        public RealtimeInfoView4()
        {
            InitializeComponent();
        }
    }
}
