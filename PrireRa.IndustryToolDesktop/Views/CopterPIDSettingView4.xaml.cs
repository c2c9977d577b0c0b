using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// PID 参数设置视图 (FlightControlViewModel2 shows it with a CopterPIDSettingViewModel)
    /// </summary>
    public partial class CopterPIDSettingView4 : UserControl
    {
        public CopterPIDSettingView4()
        {
            InitializeComponent();
        }
    }
}
