/*
 * Code-behind for the settings view that turns button clicks into calls on the SettingsViewModel,
 * the server connection and app-wide helpers. The view model is taken from the DataContext
 * whenever it changes, and the handlers work through it, starting with loading the user's
 * permissions when the control loads. Editing a user is a cycle: Edit sets SelectedUser from the
 * clicked row, and Done or Cancel clear it again, with Done first saving the edited names. Server
 * failures are logged through App.LogException with its second argument set to true, and modal
 * dialogs are bracketed by App.DialogOpen.
 */
using System;
using System.Linq;
using LORVAREL.Core.Exceptions;
using Ticket.WPF.Connection;
using Ticket.WPF.Data;
using Ticket.WPF.ViewModel;
using System.Windows;
using System.Windows.Controls;
using Ticket.WPF.View;
using Ticket.WPF.Dialog;

namespace Ticket.WPF.Controls
{
    /// <summary>
    /// Interaktionslogik für Settings.xaml
    /// </summary>
    public partial class Settings : UserControl
    {
        /// <summary>
        /// Holds the DataContext cast to SettingsViewModel and is refreshed on each DataContext
        /// change; it is null whenever the DataContext is of another type.
        /// </summary>
        private SettingsViewModel model;

        public Settings()
        {
            InitializeComponent();
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            model = DataContext as SettingsViewModel;
        }

        private async void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            await model.LoadUserPermission();
        }

        private async void NewUser_Click(object sender, RoutedEventArgs e)
        {
            await App.General.CreateUser();
        }


        private async void ResetPassword_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Acts on model.SelectedUser, so it targets the user opened for editing rather
                // than a user taken from the clicked element.
                await ServerConnection.ResetPassword(model.SelectedUser.ID);
            }
            catch (ServerException ex)
            {
                App.LogException(ex, true);
            }
        }



        private async void DeleteUser_Click(object sender, RoutedEventArgs e)
        {
            // The user comes from the clicked element's DataContext, so in a templated list each
            // button deletes the user of its own row.
            if (sender is FrameworkElement frame && frame.DataContext is User user)
            {
                try
                {
                    await ServerConnection.DeleteUser(user.ID);
                    // Runs only after the server call returns without throwing, so a failed delete
                    // leaves the local list unchanged.
                    model.General.Users.Remove(user);
                }
                catch (ServerException ex)
                {
                    App.LogException(ex, true);
                }
            }
        }

        private async void ChangeProfilePicture_Click(object sender, RoutedEventArgs e)
        {
            await model.ChangeProfilePicture();
        }

        private void ChangePW_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until the window closes, so the flag stays set for as long as the
            // password dialog is open.
            App.DialogOpen = true;
            new ChangePasswordWindow(false).ShowDialog();
            App.DialogOpen = false;
        }

        private void DeleteGeniusCredentials_Click(object sender, RoutedEventArgs e)
        {
            model.General.DeleteGeniusCredentials();
        }

        private void ShowLicences_Click(object sender, RoutedEventArgs e)
        {
            new LicenseWindow().Show(); 
        }

        private void ReleaseNotes_Click(object sender, RoutedEventArgs e)
        {
            App.MainViewModel.ShowReleasenotes();
        }

        private async void Logout_Click(object sender, RoutedEventArgs e)
        {
            await App.RequestLogout(this, System.EventArgs.Empty);
        }

        private void Edit_Click(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement el && el.DataContext is User user)
            {
                model.SelectedUser = user;
            }
        }

        private async void Done_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The edit page works on copies of the names; Done writes them back and saves.
                model.SelectedUser.Firstname = model.Firstname;
                model.SelectedUser.Lastname = model.Lastname;
                await ServerConnection.UpdateUser(model.SelectedUser);
            }
            catch (ServerException ex)
            {
                App.LogException(ex, true);
            }
            // Reached after a successful save and after a ServerException alike, so Done leaves
            // the edit state in both cases.
            model.SelectedUser = null;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            model.SelectedUser = null;
        }

        private async void AddRole_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                App.DialogOpen = true;
                // The fetched list is passed to the dialog and filtered again after it closes.
                var permissions = await ServerConnection.GetPermissions();
                CreateRoleDialog dialog = new(permissions);
                if (dialog.ShowDialog() == true)
                {
                    // The role gets the permissions ticked in the dialog.
                    await ServerConnection.CreateRole(new Role
                    {
                        Name = dialog.RoleName,
                        Permissions = new(permissions.Where(x => x.HasPermission))
                    });
                }
            }
            catch (Exception ex)
            {
                // Catches any exception, not only ServerException, so failures while showing the
                // dialog are logged as well.
                App.LogException(ex, true);
            }
            finally
            {
                // Placed in finally so the flag is cleared even when fetching permissions or
                // creating the role throws.
                App.DialogOpen = false;
            }
        }
    }
}
