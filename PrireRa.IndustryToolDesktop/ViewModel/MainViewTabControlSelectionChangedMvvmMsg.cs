/*
 * Message describing a tab selection change in the main view: old and new index, an interrupt flag
 * and the sending element.
 */
namespace PrireRa.IndustryToolDesktop.ViewModel
{
    using System.Runtime.CompilerServices;
    using System.Windows;

    internal class MainViewTabControlSelectionChangedMvvmMsg
    {
        public int OldIndex { get; set; }

        public int NewIndex { get; set; }

        public bool IsInterrupt { get; set; }

        public UIElement Sender { get; set; }
    }
}
