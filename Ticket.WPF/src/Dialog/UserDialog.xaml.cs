/*
 * Edits a user's mail, user name, title, first name and last name as five string dependency
 * properties, all starting empty. A caller editing an existing user sets them before ShowDialog
 * and reads them back when the result is true. Save and Cancel only set DialogResult and close, so
 * no value is checked or stored here. The border lets the window be dragged with the left mouse
 * button.
 */
using System.Windows;
using System.Windows.Input;

namespace Ticket.WPF.Dialog
{
    /// <summary>
    /// Interaction logic for UserDialog.xaml
    /// </summary>
    public partial class UserDialog : Window
    {
        public static readonly DependencyProperty MailProperty = DependencyProperty.Register(nameof(Mail), typeof(string), typeof(UserDialog), new PropertyMetadata(string.Empty));
        public string Mail
        {
            get => (string)GetValue(MailProperty);
            set => SetValue(MailProperty, value);
        }

        public static readonly DependencyProperty UsernameProperty = DependencyProperty.Register(nameof(Username), typeof(string), typeof(UserDialog), new PropertyMetadata(string.Empty));
        public string Username
        {
            get => (string)GetValue(UsernameProperty);
            set => SetValue(UsernameProperty, value);
        }

        /// <summary>
        /// Named apart from Window.Title, which the window itself already has and which a property
        /// called Title would hide.
        /// </summary>
        public static readonly DependencyProperty UserTitleProperty = DependencyProperty.Register(nameof(UserTitle), typeof(string), typeof(UserDialog), new PropertyMetadata(string.Empty));
        public string UserTitle
        {
            get => (string)GetValue(UserTitleProperty);
            set => SetValue(UserTitleProperty, value);
        }

        public static readonly DependencyProperty FirstnameProperty = DependencyProperty.Register(nameof(Firstname), typeof(string), typeof(UserDialog), new PropertyMetadata(string.Empty));
        public string Firstname
        {
            get => (string)GetValue(FirstnameProperty);
            set => SetValue(FirstnameProperty, value);
        }

        public static readonly DependencyProperty LastnameProperty = DependencyProperty.Register(nameof(Lastname), typeof(string), typeof(UserDialog), new PropertyMetadata(string.Empty));
        public string Lastname
        {
            get => (string)GetValue(LastnameProperty);
            set => SetValue(LastnameProperty, value);
        }


        /// <summary>
        /// Values the caller sets after construction overwrite the empty defaults.
        /// </summary>
        public UserDialog()
        {
            InitializeComponent();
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

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // The properties keep what was typed whatever the result. A false result only tells
            // the caller to ignore them.
            DialogResult = true;
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
