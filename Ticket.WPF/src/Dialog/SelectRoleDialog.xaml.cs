/*
 * Shows a draggable dialog for picking a role from a copied list, with three ways out. Select
 * closes with true and leaves Role as it is, New role closes with true but clears Role to null,
 * and Cancel closes with false. A caller tells the cases apart by the result together with Role:
 * false means cancelled, true with null means a new role, and true with a value means that role.
 */
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ticket.WPF.Data;

namespace Ticket.WPF.Dialog
{
    /// <summary>
    /// Interaction logic for SelectRoleDialog.xaml
    /// </summary>
    public partial class SelectRoleDialog : Window
    {
        public ObservableCollection<Role> Roles
        {
            get { return (ObservableCollection<Role>)GetValue(RolesProperty); }
            set { SetValue(RolesProperty, value); }
        }

        public static readonly DependencyProperty RolesProperty =
            DependencyProperty.Register("Roles", typeof(ObservableCollection<Role>), typeof(SelectRoleDialog), new PropertyMetadata(null));

        public Role Role
        {
            get { return (Role)GetValue(RoleProperty); }
            set { SetValue(RoleProperty, value); }
        }

        public static readonly DependencyProperty RoleProperty =
            DependencyProperty.Register("Role", typeof(Role), typeof(SelectRoleDialog), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to false when nothing sets it.
        /// </summary>
        public bool CanCreateRole
        {
            get { return (bool)GetValue(CanCreateRoleProperty); }
            set { SetValue(CanCreateRoleProperty, value); }
        }

        public static readonly DependencyProperty CanCreateRoleProperty =
            DependencyProperty.Register("CanCreateRole", typeof(bool), typeof(SelectRoleDialog), new PropertyMetadata(false));

        public SelectRoleDialog(IEnumerable<Role> roles)
        {
            InitializeComponent();
            Roles = new ObservableCollection<Role>(roles);
        }

        private void Border_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left) DragMove();
        }

        private void NewRole_Click(object sender, RoutedEventArgs e)
        {
            // Clearing Role is what marks the new-role case; without it, a role highlighted before
            // the click would come back as if it had been selected.
            Role = null;
            DialogResult = true;
            Close();
        }

        private void Select_Click(object sender, RoutedEventArgs e)
        {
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
