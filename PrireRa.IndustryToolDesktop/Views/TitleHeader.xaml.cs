using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// Interaction logic for TitleHeader.xaml
    /// </summary>
    public partial class TitleHeader : UserControl
    {
        public TitleHeader()
        {
            InitializeComponent();
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Title.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            nameof(Title),
            typeof(string),
            typeof(TitleHeader)
            ,new PropertyMetadata(string.Empty,(s,e)=>
            {
                var control = s as TitleHeader;
                if (control!=null)
                {
                    control.lbName.Text = e.NewValue?.ToString();
                }
            }));

    }
}
