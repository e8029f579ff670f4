/*
 * Collects a title and a recipient for a new ticket through two bound dependency properties.
 * TicketNumber only carries a value the caller sets. The caller creates the dialog, fills
 * TicketNumber and shows it modally. On a true result from Save it reads TicketTitle and TicketTo,
 * while Cancel yields false.
 */
using System.Windows;
using System.Windows.Input;

namespace Ticket.WPF.Dialog
{
    /// <summary>
    /// Asks for the title and the recipient of a new ticket; TicketNumber is the number it is
    /// expected to get, for display.
    /// </summary>
    public partial class CreateTicketDialog : Window
    {
        public static readonly DependencyProperty TicketNumberProperty = DependencyProperty.Register(nameof(TicketNumber), typeof(string), typeof(CreateTicketDialog), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty TicketTitleProperty = DependencyProperty.Register(nameof(TicketTitle), typeof(string), typeof(CreateTicketDialog), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty TicketToProperty = DependencyProperty.Register(nameof(TicketTo), typeof(string), typeof(CreateTicketDialog), new PropertyMetadata(string.Empty));

        public string TicketNumber { get => (string)GetValue(TicketNumberProperty); set => SetValue(TicketNumberProperty, value); }
        public string TicketTitle { get => (string)GetValue(TicketTitleProperty); set => SetValue(TicketTitleProperty, value); }
        public string TicketTo { get => (string)GetValue(TicketToProperty); set => SetValue(TicketToProperty, value); }

        /// <summary>
        /// All three properties start empty, and values the caller sets after construction replace
        /// those defaults.
        /// </summary>
        public CreateTicketDialog()
        {
            this.InitializeComponent();
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so the check comes first.
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // True only marks the input as accepted. Nothing here checks that the title or the
            // recipient is filled in, so the caller has to.
            this.DialogResult = true;
            this.Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
