/*
 * Code-behind for a parameter panel that only loads its XAML layout and handles no events itself.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.ActionParamViews
{
    public partial class SurveyGridActionParamView  : UserControl
    {
        public SurveyGridActionParamView()
        {
            this.InitializeComponent();
        }
    }
}
