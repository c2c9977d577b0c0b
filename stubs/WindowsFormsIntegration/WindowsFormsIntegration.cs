// Stand-in for WPF's WindowsFormsIntegration (Mono runs no WPF): the host element of the camera's video player
// (PrireRa.ImageControl.ProcessPlayHostPlayer), so that a camera view model makes its player under Mono.
[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Windows.Forms.Integration
{
    public class WindowsFormsHost : FrameworkElement
    {
        public Control Child { get; set; }
    }
}
