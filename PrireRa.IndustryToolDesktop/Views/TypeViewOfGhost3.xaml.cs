/*
 * Code-behind for this view that only calls InitializeComponent; its content is defined entirely
 * in markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// TypeViewOfGhost3.xaml 的交互逻辑
    /// </summary>
    public partial class TypeViewOfGhost3 : UserControl
    {
        public TypeViewOfGhost3()
        {
            InitializeComponent();
        }
    }
}
