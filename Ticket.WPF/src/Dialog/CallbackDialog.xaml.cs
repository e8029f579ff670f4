/*
 * Shows a callback's fields for editing in a draggable window and reports back only through
 * DialogResult and its dependency properties. The constructor copies the callback into the
 * properties after InitializeComponent, and nothing here writes to the callback object itself.
 * Save closes with true and Cancel with false. The caller then reads the edited values and must
 * parse When itself.
 */
using System.Windows;
using System.Windows.Input;
using Ticket.WPF.Data;

namespace Ticket.WPF.Dialog
{
    /// <summary>
    /// Edits the fields of a callback without changing it; after a true result the caller reads
    /// When (text, "dd.MM.yyyy HH:mm"), Topic, Priority, Status, Contact and Notes.
    /// </summary>
    public partial class CallbackDialog : Window
    {
        public static readonly DependencyProperty WhenProperty = DependencyProperty.Register(nameof(When), typeof(string), typeof(CallbackDialog), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty TopicProperty = DependencyProperty.Register(nameof(Topic), typeof(string), typeof(CallbackDialog), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty PriorityProperty = DependencyProperty.Register(nameof(Priority), typeof(int), typeof(CallbackDialog), new PropertyMetadata(0));
        public static readonly DependencyProperty StatusProperty = DependencyProperty.Register(nameof(Status), typeof(int), typeof(CallbackDialog), new PropertyMetadata(0));
        /// <summary>
        /// Contact gets no default metadata, so until it is set it is null rather than empty like
        /// the other strings, matching its nullable string? accessor.
        /// </summary>
        public static readonly DependencyProperty ContactProperty = DependencyProperty.Register(nameof(Contact), typeof(string), typeof(CallbackDialog));
        public static readonly DependencyProperty NotesProperty = DependencyProperty.Register(nameof(Notes), typeof(string), typeof(CallbackDialog), new PropertyMetadata(string.Empty));

        public string When { get => (string)GetValue(WhenProperty); set => SetValue(WhenProperty, value); }
        public string Topic { get => (string)GetValue(TopicProperty); set => SetValue(TopicProperty, value); }
        public int Priority { get => (int)GetValue(PriorityProperty); set => SetValue(PriorityProperty, value); }
        public int Status { get => (int)GetValue(StatusProperty); set => SetValue(StatusProperty, value); }
        public string? Contact { get => (string)GetValue(ContactProperty); set => SetValue(ContactProperty, value); }
        public string Notes { get => (string)GetValue(NotesProperty); set => SetValue(NotesProperty, value); }

        public CallbackDialog(CallbackItem callback)
        {
            this.InitializeComponent();
            // A callback without a deadline gives an empty When. Otherwise the text is day, month
            // and year with two, two and four digits, then the time as 24-hour hours and minutes.
            this.When = callback.Deadline?.ToString("dd.MM.yyyy HH:mm") ?? string.Empty;
            this.Topic = callback.Title;
            this.Priority = callback.Priority;
            this.Status = callback.Status;
            this.Contact = callback.Contact;
            this.Notes = callback.Notes;
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only the left button starts a drag, because DragMove throws when the left mouse
            // button is not pressed.
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult needs the window to have been opened with ShowDialog, and
            // throws otherwise.
            this.DialogResult = true;
            this.Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // A window closed by any other means leaves DialogResult null, so callers must test
            // the result for true, not just for not false.
            this.DialogResult = false;
            this.Close();
        }
    }
}
