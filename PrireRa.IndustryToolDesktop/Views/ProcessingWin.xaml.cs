/*
 * Progress window whose XAML binds to its own Text, Maximum and Value properties, so callers
 * change the shown message and progress by assigning these.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// ProcessingWin.xaml 的交互逻辑
    /// </summary>
    public partial class ProcessingWin : INotifyPropertyChanged
    {

        public ProcessingWin()
        {
            InitializeComponent();

            // Self-binding makes each setter below reach the bound controls through
            // PropertyChanged.
            DataContext = this;
        }

        /// <summary>
        /// property change event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }


        #region properties

        private string _Text;

        public string Text
        {
            get => _Text;
            set
            {
                _Text = value;
                OnPropertyChanged(nameof(Text));
            }
        }

        private double _Maximum;

        /// <summary>
        /// Maximum and Value are stored independently with no clamping, so callers set both and
        /// keep Value within range.
        /// </summary>
        public double Maximum
        {
            get => _Maximum;
            set
            {
                _Maximum = value;
                OnPropertyChanged(nameof(Maximum));
            }
        }

        private double _Value;

        public double Value
        {
            get => _Value;
            set
            {
                _Value = value;
                OnPropertyChanged(nameof(Value));
            }
        }

        #endregion
    }
}
