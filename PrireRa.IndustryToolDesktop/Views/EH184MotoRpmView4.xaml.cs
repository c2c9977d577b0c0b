using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    // the motor-RPM panel CopterTypeToTypeViewConverter2 shows for this airframe; declared nowhere in the first commit,
    // so its plainest form, as its siblings (GhostMotoRpmView4, DeliverMotoRpmView4)
    public partial class EH184MotoRpmView4 : UserControl
    {
        public EH184MotoRpmView4()
        {
            InitializeComponent();
        }
    }
}
