/*
 * Asks a yes-or-no question: the title becomes the window title and the message is shown through
 * the Message property. Yes closes with DialogResult true and No with false. Callers therefore
 * open it with ShowDialog and test for true.
 */
using System.Windows;
using System.Windows.Input;

namespace Ticket.WPF.Dialog
{
    /// <summary>
    /// Interaction logic for YesNoDialog.xaml
    /// </summary>
    public partial class YesNoDialog : Window
    {
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register(nameof(Message), typeof(string), typeof(YesNoDialog), new PropertyMetadata(string.Empty));
        public string Message
        {
            get => (string)GetValue(MessageProperty);
            set => SetValue(MessageProperty, value);
        }

        /// <summary>
        /// A question without a message of its own.
        /// </summary>
        public YesNoDialog(string title) : this(title, string.Empty)
        {
        }

        public YesNoDialog(string title, string message)
        {
            InitializeComponent();

            // Both values are set after InitializeComponent, so they replace the defaults and are
            // what bound elements show.
            Title = title;
            Message = message;
        }


        /// <summary>
        /// Move drag
        /// </summary>
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is pressed, hence the check.
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }

        private void Yes_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void No_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
