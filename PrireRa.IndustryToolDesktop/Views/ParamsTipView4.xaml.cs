using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// The selected copter's name and link on the flight screen (written: FlightControlView4Ex creates it, the first commit has no file for it).
    /// </summary>
    public partial class ParamsTipView4 : UserControl
    {
        public ParamsTipView4()
        {
            InitializeComponent();
        }
    }
}
