/*
 * Shows the members of a pool and lets the signed-in user add, remove and edit them, depending on
 * permissions fetched from the server. When the DataContext becomes a PoolViewModel, the current
 * user's roles for that pool are reloaded and turned into four Can... flags; without a
 * PoolViewModel all flags are false. Users holds the pool members, while ActiveUsers is a separate
 * list built from the activated ones, which may end with an int placeholder entry when adding is
 * allowed. Add and remove actions call the server first and then update model.Users, Users and
 * ActiveUsers together. Setting SelectedUser loads that user's roles, and closing the editor goes
 * through Save, which clears the selection.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using Ticket.WPF.Connection;
using Ticket.WPF.Controls;
using Ticket.WPF.Data;
using Ticket.WPF.Dialog;
using Ticket.WPF.ViewModel;

namespace Ticket.WPF.Controls;

/// <summary>
/// Interaction logic for UserList.xaml
/// </summary>
public partial class UserList : UserControl
{
    /// <summary>
    /// Replacing the whole collection rebuilds ActiveUsers through OnUserListChanged; adding or
    /// removing items in the existing collection does not.
    /// </summary>
    public static readonly DependencyProperty UsersProperty =
             DependencyProperty.Register("Users", typeof(ObservableCollection<User>), typeof(UserList),
             new PropertyMetadata(null, OnUserListChanged));
    public ObservableCollection<User> Users
    {
        get { return (ObservableCollection<User>)GetValue(UsersProperty); }
        set { SetValue(UsersProperty, value); }
    }
    private static void OnUserListChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is UserList { Users: not null } control)
        {
            // ActiveUsers is a snapshot of activated users, not a live filter, so later changes to
            // Users must be mirrored into it by hand, as the add and remove handlers do. Example:
            // Users [A active, B inactive, C active] gives [A, C].
            control.ActiveUsers = new(control.Users.Where(x => x.IsActivated));

            // The int 1 is the trailing non-User entry; it is added only if CanAddUsers is already
            // true at this moment, otherwise the DataContext handler adds it once permissions are
            // known.
            if (control.CanAddUsers)
            {
                control.ActiveUsers.Add(1);
            }
        }
    }

    public static readonly DependencyProperty ActiveUsersProperty =
        DependencyProperty.Register("ActiveUsers", typeof(ObservableCollection<object>), typeof(UserList));
    public ObservableCollection<object> ActiveUsers
    {
        get { return (ObservableCollection<object>)GetValue(ActiveUsersProperty); }
        set { SetValue(ActiveUsersProperty, value); }
    }

    public static readonly DependencyProperty SelectedUserProperty =
             DependencyProperty.Register("SelectedUser", typeof(User), typeof(UserList),
             new PropertyMetadata(null, OnUserChanged));
    public User SelectedUser
    {
        get { return (User)GetValue(SelectedUserProperty); }
        set { SetValue(SelectedUserProperty, value); }
    }
    /// <summary>
    /// Clearing the selection to null loads nothing; any non-null user triggers a server call for
    /// that user's roles, and errors from it are caught inside LoadUserRoles.
    /// </summary>
    private static async void OnUserChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is UserList list && list.SelectedUser != null)
        {
            await list.LoadUserRoles();
        }
    }

    public static readonly DependencyProperty CanEditUsersProperty =
        DependencyProperty.Register("CanEditUsers", typeof(bool), typeof(UserList), new PropertyMetadata(false));
    public bool CanEditUsers
    {
        get { return (bool)GetValue(CanEditUsersProperty); }
        set { SetValue(CanEditUsersProperty, value); }
    }

    public static readonly DependencyProperty CanEditUserRolesProperty =
        DependencyProperty.Register("CanEditUserRoles", typeof(bool), typeof(UserList), new PropertyMetadata(false));
    public bool CanEditUserRoles
    {
        get { return (bool)GetValue(CanEditUserRolesProperty); }
        set { SetValue(CanEditUserRolesProperty, value); }
    }

    public static readonly DependencyProperty CanAddUsersProperty =
        DependencyProperty.Register("CanAddUsers", typeof(bool), typeof(UserList), new PropertyMetadata(false));
    public bool CanAddUsers
    {
        get { return (bool)GetValue(CanAddUsersProperty); }
        set { SetValue(CanAddUsersProperty, value); }
    }

    public static readonly DependencyProperty CanRemoveUsersProperty =
        DependencyProperty.Register("CanRemoveUsers", typeof(bool), typeof(UserList), new PropertyMetadata(false));
    public bool CanRemoveUsers
    {
        get { return (bool)GetValue(CanRemoveUsersProperty); }
        set { SetValue(CanRemoveUsersProperty, value); }
    }

    /// <summary>
    /// The pool view model taken from DataContext; it stays null until the DataContext is a
    /// PoolViewModel, and the handlers use it to reach the pool ID and the shared user lists.
    /// </summary>
    PoolViewModel? model;

    public UserList()
    {
        InitializeComponent();
    }
    private async void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        model = DataContext as PoolViewModel;

        // Without a pool view model no action is permitted, so every flag is reset to false.
        if (model is null)
        {
            CanEditUsers = false;
            CanEditUserRoles = false;
            CanAddUsers = false;
            CanRemoveUsers = false;
        }
        else
        {
            try
            {
                // The current user's roles are reloaded for this pool's ID before the four
                // permission checks run.
                model.General.User.Roles = new(await ServerConnection.GetRolesAndPermissions(model.Pool.ID, model.General.User.ID));

                CanEditUsers = model.General.User.HasPermission("UserUpdate");
                CanEditUserRoles = model.General.User.HasPermission("UserUpdateRole");
                CanAddUsers = model.General.User.HasPermission("PoolSetUser");
                CanRemoveUsers = model.General.User.HasPermission("PoolUnsetUser");

                // Users may have been set before the permissions arrived, in which case
                // OnUserListChanged skipped the placeholder; it is appended here unless the last
                // entry is already an int, which avoids a duplicate when the DataContext changes
                // again.
                if (CanAddUsers && ActiveUsers is not null)
                {
                    if (ActiveUsers.LastOrDefault() is not int)
                    {
                        ActiveUsers.Add(1);
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the error is logged and the flags keep whatever values they had
                // before.
                App.LogException(ex, true);
            }
        }
    }
    private async void NewUserBorder_MouseDown(object sender, MouseButtonEventArgs e)
    {
        if (e.ChangedButton == MouseButton.Left && CanAddUsers)
        {
            var users = model.General.Users.ToList();
            // Offers only users whose ID is not already among this pool's Users. Example: all
            // users with IDs {1, 2, 3} and pool members {2} leave {1, 3}.
            users = users.Where(x => !Users.Any(y => y.ID == x.ID)).ToList();

            SelectUserDialog dialog = new(users);

            if (dialog.ShowDialog() == true)
            {
                User? user = dialog.User;

                // A dialog confirmed without a chosen user means a new user should be created; if
                // creation yields null, nothing is added.
                if (user == null)
                {
                    user = await model.General.CreateUser();
                }

                if (user != null)
                {
                    try
                    {
                        // The server call comes first; if it throws, none of the three local lists
                        // are changed.
                        await ServerConnection.AddUserToPool(model.Pool.ID, user.ID);

                        model.Users.Add(user);
                        Users.Add(user);
                        // Inserting at Count - 1 keeps the trailing placeholder last. Example: [A,
                        // B, 1] has Count 3, so the new user goes to index 2, giving [A, B, new,
                        // 1].
                        ActiveUsers.Insert(ActiveUsers.Count - 1, user);
                    }
                    catch (Exception ex)
                    {
                        App.LogException(ex, true);
                    }
                }
            }
        }
    }

    private async void Remove_Click(object sender, RoutedEventArgs e)
    {
        if (sender is FrameworkElement frame && frame.DataContext is User item)
        {
            try
            {
                // The user is removed only after confirmation and after the server call returns;
                // the same object is then dropped from all three local lists.
                var dialog = new YesNoDialog("Möchtest du " + item.Name + " aus diesem Pool entfernen?");

                if (dialog.ShowDialog() == true)
                {
                    await ServerConnection.RemoveUserFromPool(model.Pool.ID, item.ID);

                    model.Users.Remove(item);
                    Users.Remove(item);
                    ActiveUsers.Remove(item);
                }
            }
            catch (Exception ex)
            {
                App.LogException(ex, true);
            }
        }
    }

    private void UserBorder_MouseDown(object sender, MouseButtonEventArgs e)
    {
        // Only left clicks count; a user can open the editor for their own entry without edit
        // permissions, while any other entry requires CanEditUsers or CanEditUserRoles.
        if (e.ChangedButton == MouseButton.Left &&
            sender is FrameworkElement frame &&
            frame.DataContext is User user &&
            (CanEditUsers || CanEditUserRoles || (model is not null && model.General.User == user)))
        {
            SelectedUser = user;
        }
    }

    private void Edit_Click(object sender, RoutedEventArgs e)
    {
        // Unlike the border click, this sets the selection without checking any permission flag.
        if (sender is FrameworkElement frame && frame.DataContext is User user)
        {
            SelectedUser = user;
        }
    }



    private async void Close_Click(object sender, RoutedEventArgs e)
    {
        await Save();
    }

    /// <summary>
    /// Clicking the background behind the editor closes it the same way as the close button, by
    /// going through Save.
    /// </summary>
    private async void BackgroundBorder_MouseDown(object sender, MouseButtonEventArgs e)
    {
        await Save();
    }

    private async Task LoadUserRoles()
    {
        try
        {
            if (SelectedUser != null)
            {
                // The pool ID is passed along with the user ID, so the roles shown are the ones
                // for this pool.
                var roles = await ServerConnection.GetRolesAndPermissions(model.Pool.ID, SelectedUser.ID);
                SelectedUser.Roles = new ObservableCollection<Data.Role>(roles);
            }
        }
        catch (Exception ex)
        {
            App.LogException(ex, true);
        }
    }

    private async Task Save()
    {
        // Without edit permission nothing is sent; the editor just closes, and local changes made
        // to the user object are not reverted.
        if (!CanEditUsers)
        {
            SelectedUser = null;
            return;
        }

        var user = SelectedUser;

        try
        {
            await ServerConnection.UpdateUser(user);

            // The selection, and with it the editor, is cleared only after the server accepts the
            // update.
            SelectedUser = null;
        }
        catch (Exception ex)
        {
            // On failure the user decides: yes discards by clearing the selection, no keeps the
            // editor open with the changes still on the object.
            App.LogException(ex, false);
            YesNoDialog dialog = new("Fehler", "Deine Änderungen konnten nicht übernommen werden. Änderungen verwerfen?");
            if (dialog.ShowDialog() == true)
            {
                SelectedUser = null;
            }
        }
    }

    private async void AddPoolRole_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            App.DialogOpen = true;

            // The current user's roles are reloaded first so the CanCreateRole check below uses
            // the latest permissions for this pool.
            model.General.User.Roles = new(await ServerConnection.GetRolesAndPermissions(model.Pool.ID, model.General.User.ID));

            var roles = await ServerConnection.GetRoles();
            // Only roles the selected user does not already have, compared by ID, are offered.
            SelectRoleDialog dialog = new(roles.Where(x => !SelectedUser.Roles.Any(y => x.ID == y.ID)).ToList())
            {
                CanCreateRole = model.General.User.HasPermission("UserCreateRole")
            };

            if (dialog.ShowDialog() == true)
            {
                var role = dialog.Role;

                // A confirmed dialog without a role means a new role is requested; cancelling the
                // create dialog leaves role null, so nothing is assigned.
                if (role is null)
                {
                    var permissions = await ServerConnection.GetPermissions();

                    CreateRoleDialog create = new(permissions);

                    if (create.ShowDialog() == true)
                    {
                        // The same permissions list handed to the create dialog is filtered
                        // afterwards by HasPermission, so only the entries marked there become
                        // part of the new role.
                        role = new Data.Role()
                        {
                            Name = create.RoleName,
                            Permissions = new ObservableCollection<Data.Permission>(permissions.Where(x => x.HasPermission))
                        };
                        
                        await ServerConnection.CreateRole(role);
                    }
                }

                // The role is assigned on the server before it is added to the local list, so a
                // failed call leaves the list unchanged.
                if (role is not null)
                {
                    await ServerConnection.AddRole(model.Pool.ID, SelectedUser.ID, role.ID);
                    SelectedUser.Roles.Add(role);
                }
            }
        }
        catch (Exception ex)
        {
            App.LogException(ex, true);
        }
        finally
        {
            // Resetting in finally clears DialogOpen even when a server call throws.
            App.DialogOpen = false;
        }
    }

    private async void SetProfilePicture_Click(object sender, RoutedEventArgs e)
    {
        if (sender is FrameworkElement frame && frame.DataContext is User user)
        {
            await ChangeProfilePicture(user);
        }
    }

    /// <summary>
    /// Reads the chosen file fully into memory and uploads its bytes; the local Image is set only
    /// after the upload returns without error.
    /// </summary>
    public async Task ChangeProfilePicture(User user)
    {
        try
        {
            App.DialogOpen = true;

            OpenFileDialog dialog = new()
            {
                Title = "Profilbild auswählen",
                Multiselect = false,
                DefaultExt = ".png",
                Filter = "Bilder (*.png, *.jpg, *.jpeg)|*.png;*.jpg;*.jpeg"
            };

            if (dialog.ShowDialog() == true)
            {
                string path = dialog.FileName;
                byte[] data = File.ReadAllBytes(path);
                await ServerConnection.SetProfilePicture(user.ID, data);

                user.Image = data;

                // When the edited user is the signed-in one, App.General.User gets the same bytes
                // as well, so that object shows the new picture even if it is a different instance
                // from the one passed in.
                if (user.ID == App.General.User.ID)
                {
                    App.General.User.Image = data;
                }
            }
        }
        catch (Exception ex)
        {
            App.LogException(ex, true);
        }
        finally
        {
            App.DialogOpen = false;
        }
    }
}
