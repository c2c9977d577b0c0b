/*
 * Header user control that copies its Title dependency property into the tbTitle element, and
 * whose button closes the window that contains it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// HeaderForWinCommon3.xaml 的交互逻辑
    /// </summary>
    public partial class HeaderForWinCommon3 : UserControl
    {
        /// <summary>
        /// The change callback pushes each new value into tbTitle.Text, and a null value clears it.
        /// It runs only on a change, so the null default never touches tbTitle.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = 
            DependencyProperty.Register("Title", typeof(string), typeof(HeaderForWinCommon3), new PropertyMetadata(null, (s,e)=> 
            {
                if(s is HeaderForWinCommon3 currentDiv)
                {
                    currentDiv.tbTitle.Text = e.NewValue?.ToString();
                }
            }));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public HeaderForWinCommon3()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // GetWindow returns null when the control is not hosted in a window, so the check
            // avoids calling Close on null.
            Window windwo = Window.GetWindow(this);
            if(windwo != null)
            {
                windwo.Close();
            }
           
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
