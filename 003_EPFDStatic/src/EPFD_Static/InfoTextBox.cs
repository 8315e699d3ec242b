/*
 * Shows the Info text as a grey, left-aligned background brush while the box is empty. ShowInfo
 * re-checks this each time the text or Info changes, and otherwise clears the local Background so
 * the usual background shows again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EPFD_Static
{
    /// <summary>
    /// A text box that shows its Info text in grey while it is empty, saying what to type in it.
    /// </summary>
    public class InfoTextBox : TextBox
    {
        /// <summary>
        /// The change callback re-applies the hint when Info is set in markup or later, not only
        /// when the user types.
        /// </summary>
        public static readonly DependencyProperty InfoProperty = DependencyProperty.Register(
            "Info", typeof(string), typeof(InfoTextBox), new PropertyMetadata(null, (d, e) => ((InfoTextBox)d).ShowInfo()));

        public string Info
        {
            get { return (string)GetValue(InfoProperty); }
            set { SetValue(InfoProperty, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            ShowInfo();
        }

        private void ShowInfo()
        {
            // Both checks are needed: if Info is empty, the brush is cleared instead of drawing an
            // empty text block.
            if (string.IsNullOrEmpty(Text) && !string.IsNullOrEmpty(Info))
                Background = new VisualBrush(new TextBlock { Text = Info, Foreground = Brushes.Gray, Margin = new Thickness(3, 1, 0, 0) })
                    { Stretch = Stretch.None, AlignmentX = AlignmentX.Left };
            else
                ClearValue(BackgroundProperty);
        }
    }
}
