/*
 * A modal message box: wrapped text above a centred row of two buttons, with the second button
 * collapsed when okOnly is set. Each click sets DialogResult, which in WPF closes a window opened
 * with ShowDialog and becomes that call's return value. IsDefault and IsCancel let Enter and Esc
 * act on the same buttons.
 */
using System.Windows;
using System.Windows.Controls;

namespace TCoreAPI
{
    /**
     * 訊息對話視窗
     * 以 btn_ok, btn_no 回覆 DialogResult
     */
    public class DialogWindow : Window
    {
        public TextBlock txtBlock1 = new TextBlock { Margin = new Thickness(10), TextWrapping = TextWrapping.Wrap };
        /// <summary>
        /// Neither button is given Content here, so callers must set captions before showing the
        /// window.
        /// </summary>
        public Button btn_ok = new Button { Margin = new Thickness(5), MinWidth = 70, IsDefault = true };
        public Button btn_no = new Button { Margin = new Thickness(5), MinWidth = 70, IsCancel = true };

        /**
         * okOnly: 只顯示確定按鈕
         */
        public DialogWindow(bool okOnly)
        {
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ResizeMode = ResizeMode.NoResize;
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
            buttons.Children.Add(btn_ok);
            buttons.Children.Add(btn_no);
            StackPanel panel = new StackPanel();
            panel.Children.Add(txtBlock1);
            panel.Children.Add(buttons);
            Content = panel;
            if (okOnly)
            {
                btn_no.Visibility = Visibility.Collapsed;
            }
            btn_ok.Click += (sender, e) => DialogResult = true;
            btn_no.Click += (sender, e) => DialogResult = false;
        }
    }
}
