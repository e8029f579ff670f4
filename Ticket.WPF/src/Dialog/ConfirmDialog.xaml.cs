/*
 * A yes/no confirmation window whose title the caller supplies. Confirm sets DialogResult to true
 * and Cancel sets it to false, then each closes the window, so a caller using ShowDialog reads the
 * answer from its return value.
 */
using System.Windows;
using System.Windows.Input;

namespace Ticket.WPF.Dialog
{
    /// <summary>
    /// Interaction logic for ConfirmDialog.xaml
    /// </summary>
    public partial class ConfirmDialog : Window
    {
        public ConfirmDialog(string title)
        {
            InitializeComponent();

            Title = title;
        }


        /// <summary>
        /// Move drag
        /// </summary>
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only the left button starts a drag, because DragMove throws when the left button is
            // not pressed.
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }


        /// <summary>
        /// Confirm
        /// </summary>
        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult works only when the window was opened with ShowDialog;
            // otherwise WPF throws.
            DialogResult = true;
            Close();
        }


        /// <summary>
        /// Cancel
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
