/*
 * Code-behind for a user control whose constructor only loads its XAML layout; it adds no logic of
 * its own.
 */
using System.Runtime;
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// Interaction logic for MissionExNameView4.xaml
    /// </summary>
    public partial class MissionExNameView4 : UserControl
    {
        public MissionExNameView4()
        {
            this.InitializeComponent();

        }
    }
}
