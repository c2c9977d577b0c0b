using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// The small picture-in-picture slot of the flight screen (written: FlightControlView4Ex creates it, the first commit has no file for it).
    /// </summary>
    public partial class PictureInPictureView4Ex : UserControl
    {
        public PictureInPictureView4Ex()
        {
            InitializeComponent();
        }
    }
}
