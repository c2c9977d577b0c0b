using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// A key went down in the main window.
    /// </summary>
    public class MainWindowKeyDownMvvmMsg
    {
        public KeyEventArgs Args { get; set; }
    }
}
