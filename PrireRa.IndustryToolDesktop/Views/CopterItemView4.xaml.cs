/*
 * The constructor loads this control's XAML through InitializeComponent, which creates the named
 * elements and wires markup-declared handlers before returning.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// CopterItemView4.xaml 的交互逻辑
    /// </summary>
    public partial class CopterItemView4 : UserControl
    {
        public CopterItemView4()
        {
            InitializeComponent();
        }
    }
}
