/*
 * Asks for a role name and lets the user work with a set of permissions. The constructor copies
 * the given permissions into a new ObservableCollection. Adding or removing entries in the dialog
 * therefore leaves the caller's sequence unchanged. Save closes with a true result without
 * checking anything, and Cancel closes with false. Callers read RoleName and Permissions after a
 * true result.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Ticket.WPF.Data;

namespace Ticket.WPF.Dialog
{
    /// <summary>
    /// Interaction logic for CreateRoleDialog.xaml
    /// </summary>
    public partial class CreateRoleDialog : Window
    {
        /// <summary>
        /// RoleName starts as an empty string rather than null, and Save accepts it unchanged, even
        /// if it is still empty.
        /// </summary>
        public static readonly DependencyProperty RoleNameProperty = DependencyProperty.Register(nameof(RoleName), typeof(string), typeof(CreateRoleDialog), new PropertyMetadata(string.Empty));
        public string RoleName
        {
            get => (string)GetValue(RoleNameProperty);
            set => SetValue(RoleNameProperty, value);
        }


        /// <summary>
        /// No default is given, so Permissions is null until the constructor fills it.
        /// </summary>
        public static readonly DependencyProperty PermissionsProperty = DependencyProperty.Register(nameof(Permissions), typeof(ObservableCollection<Permission>), typeof(CreateRoleDialog), new PropertyMetadata());
        public ObservableCollection<Permission> Permissions
        {
            get => (ObservableCollection<Permission>)GetValue(PermissionsProperty);
            set => SetValue(PermissionsProperty, value);
        }




        public CreateRoleDialog(IEnumerable<Permission> permissions)
        {
            InitializeComponent();
            // A null sequence makes the ObservableCollection constructor throw
            // ArgumentNullException.
            Permissions = new ObservableCollection<Permission>(permissions);
        }


        /// <summary>
        /// Move drag
        /// </summary>
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }


        /// <summary>
        /// Apply settings
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // No validation runs here, so an empty RoleName still produces a true result.
            DialogResult = true;
            Close();
        }


        /// <summary>
        /// Cancel changes
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
