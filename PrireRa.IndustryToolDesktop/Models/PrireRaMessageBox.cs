using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using PrireRa.IndustryToolDesktop.Models;

namespace PrireRa.IndustryToolDesktop.Models
{
    public enum PrireraMessageBoxButton
    {
        Close,
        OK,
        OKCancel,
        YesNo
    }

    public enum PrireraMessageBoxImage
    {
        Information,
        OK,
        Question,
        Warning,
        Error
    }
}

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// 程序统一的消息框: 三级窗口样式, 按钮文字可替换
    /// </summary>
    public static class PrireRaMessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption = "",
            PrireraMessageBoxButton btnResult = PrireraMessageBoxButton.Close,
            PrireraMessageBoxImage image = PrireraMessageBoxImage.Information,
            Window owner = null, string title = "", string yesText = "", string noText = "")
        {
            var result = MessageBoxResult.None;
            var win = new WinCommon4 { SizeToContent = SizeToContent.WidthAndHeight, MinWidth = 360, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            if (owner == null && Application.Current != null && Application.Current.MainWindow != null && Application.Current.MainWindow.IsVisible)
            {
                owner = Application.Current.MainWindow;
            }
            win.Owner = owner;
            if (owner == null)
            {
                win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            var panel = new StackPanel { Margin = new Thickness(10) };
            TextElement.SetForeground(panel, Brushes.White);
            var header = string.IsNullOrEmpty(title) ? caption : title;
            if (!string.IsNullOrEmpty(header))
            {
                panel.Children.Add(new TextBlock { Text = header, FontWeight = FontWeights.Bold, Margin = new Thickness(0, 0, 0, 8) });
            }
            var glyphs = new[] { "i", "\u2714", "?", "!", "\u2716" };
            var body = new DockPanel();
            var glyph = new TextBlock { Text = glyphs[(int)image], FontSize = 24, Margin = new Thickness(0, 0, 10, 0), Foreground = image == PrireraMessageBoxImage.Error ? Brushes.Red : Brushes.Gray };
            body.Children.Add(glyph);
            body.Children.Add(new TextBlock { Text = messageBoxText, TextWrapping = TextWrapping.Wrap, MaxWidth = 480, VerticalAlignment = VerticalAlignment.Center });
            panel.Children.Add(body);

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 12, 0, 0) };
            void AddButton(string text, MessageBoxResult value)
            {
                var btn = new Button { Content = text, MinWidth = 80, Margin = new Thickness(6, 0, 0, 0) };
                btn.Click += (s, e) => { result = value; win.Close(); };
                buttons.Children.Add(btn);
            }
            switch (btnResult)
            {
                case PrireraMessageBoxButton.OK:
                    AddButton(string.IsNullOrEmpty(yesText) ? "OK" : yesText, MessageBoxResult.OK);
                    break;
                case PrireraMessageBoxButton.OKCancel:
                    AddButton(string.IsNullOrEmpty(yesText) ? "OK" : yesText, MessageBoxResult.OK);
                    AddButton(string.IsNullOrEmpty(noText) ? "Cancel" : noText, MessageBoxResult.Cancel);
                    break;
                case PrireraMessageBoxButton.YesNo:
                    AddButton(string.IsNullOrEmpty(yesText) ? "Yes" : yesText, MessageBoxResult.Yes);
                    AddButton(string.IsNullOrEmpty(noText) ? "No" : noText, MessageBoxResult.No);
                    break;
                default:
                    AddButton(string.IsNullOrEmpty(yesText) ? "Close" : yesText, MessageBoxResult.None);
                    break;
            }
            panel.Children.Add(buttons);
            win.Content = panel;
            win.ShowDialog();
            return result;
        }
    }
}
