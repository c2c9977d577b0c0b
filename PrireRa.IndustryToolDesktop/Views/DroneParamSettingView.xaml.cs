using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// DroneParamSettingView.xaml: a multirotor's parameter view, beside VTOLParamSettingView and FixedWindParamSettingView;
    /// written, ApTypeAndCopterTypeToParamSettingViewConverter names it and the repo has none
    /// </summary>
    public partial class DroneParamSettingView : UserControl
    {
        public DroneParamSettingView()
        {
            InitializeComponent();
        }
    }
}
