using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// The PID dialog FlightControlViewModel2.PIDSettingCmd opens (written: the repo has no view for CopterPIDSettingViewModel).
    /// </summary>
    public partial class CopterPIDSettingView4 : UserControl
    {
        public CopterPIDSettingView4()
        {
            InitializeComponent();
        }
    }
}
