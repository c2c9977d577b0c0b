/*
 * Shows WPF message boxes whose caption is always the localized "GLO_TEXT_MESSAGE" resource
 * followed by a subtitle. The variants differ in which arguments are resource keys, looked up
 * through App.LangMgr.GetResource, and which are literal text. Show1, Show2 and the two-argument
 * Show3 all go through Show, which fixes an OK button and the Asterisk icon. The four-argument
 * Show3 and Show4 pass the caller's button and icon straight to MessageBox.Show.
 */
using PrireRa.ImageControl;
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// 后面弹框窗口全部使用这个窗口出入口提示
    /// </summary>
    public class EHMsgBox
    {
        public static MessageBoxResult Show(string content, string subTitle)
        {
            return MessageBox.Show(content, App.LangMgr.GetResource("GLO_TEXT_MESSAGE")+subTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        /// <summary>
        /// Both arguments are resource keys; a null or empty subtitle key gives an empty subtitle,
        /// so the caption is the prefix alone.
        /// </summary>
        public static MessageBoxResult Show1(string contentRrKey, string subTitleRrKey = null, MessageBoxImage image = MessageBoxImage.Asterisk)
        {
            return Show(App.LangMgr.GetResource(contentRrKey), !string.IsNullOrEmpty(subTitleRrKey) ? App.LangMgr.GetResource(subTitleRrKey) : string.Empty);
        }

        public static MessageBoxResult Show2(string content, string subTitleRrKey = null)
        {
            return Show(content, !string.IsNullOrEmpty(subTitleRrKey) ? App.LangMgr.GetResource(subTitleRrKey) : string.Empty);
        }

        public static MessageBoxResult Show3(string contentRrKey, string subTitle = null)
        {
            // Only the content is a key; the subtitle is literal text, and null becomes empty.
            return Show(App.LangMgr.GetResource(contentRrKey), subTitle ?? string.Empty);
        }
        public static MessageBoxResult Show3(string contentRrKey, string subTitle, MessageBoxButton button, MessageBoxImage image)
        {
            // The content is looked up as a key, but subTitle is appended as literal text.
            return MessageBox.Show(App.LangMgr.GetResource(contentRrKey), App.LangMgr.GetResource("GLO_TEXT_MESSAGE")+subTitle, button,image);
        }

        public static MessageBoxResult Show4(string content, string subTitle, MessageBoxButton button, MessageBoxImage image)
        {
            return MessageBox.Show(content, App.LangMgr.GetResource("GLO_TEXT_MESSAGE")+subTitle, button, image);
        }
    }

}
