/*
 * A completion tip control whose close button closes whichever window hosts it.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// Interaction logic for DoneTipForBatBatteryFlashView.xaml
    /// </summary>
    public partial class DoneTipForBatBatteryFlashView : UserControl
    {
        public DoneTipForBatBatteryFlashView()
        {
            InitializeComponent();
        }

        private void CloseWindowBtn_Click(object sender, RoutedEventArgs e)
        {
            // GetWindow returns null when the control is not inside a Window, so the
            // null-conditional call makes the click do nothing in that case.
            var window = Window.GetWindow(this);
            window?.Close();
        }
    }
}
