using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// The control-right dialog of FlightControlViewModel2 (written: declared nowhere in the first commit); OK once the
    /// application went through, Cancel gives it up.
    /// </summary>
    public partial class ApplyControlRightTipView : UserControl
    {
        public ApplyControlRightTipView()
        {
            InitializeComponent();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e) => Close(true);

        private void BtnCancel_Click(object sender, RoutedEventArgs e) => Close(false);

        private void Close(bool result)
        {
            var win = Window.GetWindow(this);
            if (win != null)
                win.DialogResult = result;
        }
    }
}
