/*
 * Shows a searchable, draggable dialog for picking a user or asking for a new one. The given users
 * are copied into a list behind a filtered ListCollectionView, and each change to SearchQuery
 * refreshes the view so the filter runs again. Select closes only when a user is chosen, New user
 * closes with User cleared to null, and Cancel closes with false, so true with a null User means a
 * new user.
 */
using System.Windows;
using System.Windows.Data;
using Ticket.WPF.Data;
using System.Collections.Generic;
using System.Linq;

namespace Ticket.WPF.Dialog
{
    /// <summary>
    /// Interaction logic for SelectUserDialog.xaml
    /// </summary>
    public partial class SelectUserDialog : Window
    {
        /// <summary>
        /// Copied list behind Users; filtering hides items in the view without removing them from
        /// this list.
        /// </summary>
        private List<User> original;

        public ListCollectionView Users
        {
            get { return (ListCollectionView)GetValue(UsersProperty); }
            set { SetValue(UsersProperty, value); }
        }

        public static readonly DependencyProperty UsersProperty =
            DependencyProperty.Register("Users", typeof(ListCollectionView), typeof(SelectUserDialog), new PropertyMetadata(null));

        public User User
        {
            get { return (User)GetValue(UserProperty); }
            set { SetValue(UserProperty, value); }
        }

        public static readonly DependencyProperty UserProperty =
            DependencyProperty.Register("User", typeof(User), typeof(SelectUserDialog), new PropertyMetadata(null));

        public string SearchQuery
        {
            get { return (string)GetValue(SearchQueryProperty); }
            set { SetValue(SearchQueryProperty, value); }
        }

        public static readonly DependencyProperty SearchQueryProperty =
            DependencyProperty.Register("SearchQuery", typeof(string), typeof(SelectUserDialog), new PropertyMetadata(string.Empty, OnSearchChanged));

        private static void OnSearchChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SelectUserDialog dialog = d as SelectUserDialog;

            if (dialog != null)
            {
                dialog.Users.Refresh();
            }
        }

        public SelectUserDialog(IEnumerable<User> users) 
        {
            InitializeComponent();
            original = users.ToList();
            Users = new ListCollectionView(original)
            {
                Filter = x => 
                { 
                    User user = x as User;
                    // A blank query keeps every user; otherwise User.IsHit decides, given the
                    // whole query string rather than separate terms.
                    return user != null && (string.IsNullOrWhiteSpace(SearchQuery) || user.IsHit(SearchQuery));
                }
            };
        }

        private void Border_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left) DragMove();
        }

        private void Select_Click(object sender, RoutedEventArgs e)
        {
            // Without a selection the click does nothing and the dialog stays open, so a true
            // result from this button always comes with a user.
            if (this.User != null)
            {
                DialogResult = true;
                Close();
            }
        }

        private void NewUser_Click(object sender, RoutedEventArgs e)
        { 
            // Clearing User marks the new-user case even if someone was highlighted before the
            // click.
            User = null;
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
