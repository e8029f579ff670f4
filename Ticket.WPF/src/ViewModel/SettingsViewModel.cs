/*
 * Backs a settings tab that shows general settings, a flag for whether the current user may edit
 * users, and an edit form for one selected user. Setting SelectedUser fires a property-changed
 * callback that runs UpdateEditPage, which clears the form, copies name and image from the user,
 * then fetches that user's permissions from the server. LoadUserPermission is separate from the
 * constructor and must be awaited by the owner to set CanEditUsers. Changing a profile picture
 * goes through a file dialog and an upload, then updates the user object, the logged-in user in
 * General when the IDs match, and the form's Image.
 */
using LORVAREL.Core.Exceptions;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Ticket.WPF.Connection;
using Ticket.WPF.Data;
using Ticket.WPF.Util;

namespace Ticket.WPF.ViewModel
{
    public class SettingsViewModel : DependencyObject, ITabModel
    {
        #region Dependency Properties

        public static readonly DependencyProperty GeneralProperty = DependencyProperty.Register("General", typeof(GeneralViewModel), typeof(SettingsViewModel));


        /// <summary>
        /// Defaults to false, so editing stays off until LoadUserPermission gets a true answer from
        /// the server.
        /// </summary>
        public static readonly DependencyProperty CanEditUsersProperty = DependencyProperty.Register("CanEditUsers", typeof(bool), typeof(SettingsViewModel), new PropertyMetadata(false));


        /// <summary>
        /// Every change, including to null, runs OnSelectedUserChanged, which reloads the edit
        /// fields.
        /// </summary>
        public static readonly DependencyProperty SelectedUserProperty = DependencyProperty.Register("SelectedUser", typeof(User), typeof(SettingsViewModel), new PropertyMetadata(null, OnSelectedUserChanged));

        private static async void OnSelectedUserChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SettingsViewModel settings)
            {
                // Returned reloads are not tracked here; a slow reload for an earlier user drops
                // its result once a later user is selected.
                await settings.UpdateEditPage();
            }
        }



        /// <summary>
        /// Image, Roles and Permissions register no metadata, so their default, and the value
        /// UpdateEditPage resets them to, is null.
        /// </summary>
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register("Image", typeof(byte[]), typeof(SettingsViewModel));


        public static readonly DependencyProperty SalutationProperty = DependencyProperty.Register("Salutation", typeof(int), typeof(SettingsViewModel), new PropertyMetadata(0));


        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(SettingsViewModel), new PropertyMetadata(string.Empty));


        public static readonly DependencyProperty FirstnameProperty = DependencyProperty.Register("Firstname", typeof(string), typeof(SettingsViewModel), new PropertyMetadata(string.Empty));


        public static readonly DependencyProperty LastnameProperty = DependencyProperty.Register("Lastname", typeof(string), typeof(SettingsViewModel), new PropertyMetadata(string.Empty));


        public static readonly DependencyProperty RolesProperty = DependencyProperty.Register("Roles", typeof(ObservableCollection<Role>), typeof(SettingsViewModel));


        public static readonly DependencyProperty PermissionsProperty = DependencyProperty.Register("Permissions", typeof(ObservableCollection<Permission>), typeof(SettingsViewModel));
        #endregion
        #region Properties
        public string Name { get => "Einstellungen"; }
        public int Count { get => 0; }

        public GeneralViewModel General { get => (GeneralViewModel)GetValue(GeneralProperty); set => SetValue(GeneralProperty, value); }

        public bool CanEditUsers { get => (bool)GetValue(CanEditUsersProperty); set => SetValue(CanEditUsersProperty, value); }

        public User SelectedUser { get => (User)GetValue(SelectedUserProperty); set => SetValue(SelectedUserProperty, value); }
        public byte[] Image { get => (byte[])GetValue(ImageProperty); set => SetValue(ImageProperty, value); }
        public int Salutation { get => (int)GetValue(SalutationProperty); set => SetValue(SalutationProperty, value); }
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public string Firstname { get => (string)GetValue(FirstnameProperty); set => SetValue(FirstnameProperty, value); }
        public string Lastname { get => (string)GetValue(LastnameProperty); set => SetValue(LastnameProperty, value); }
        public ObservableCollection<Role> Roles { get => (ObservableCollection<Role>)GetValue(RolesProperty); set => SetValue(RolesProperty, value); }
        public ObservableCollection<Permission> Permissions { get => (ObservableCollection<Permission>)GetValue(PermissionsProperty); set => SetValue(PermissionsProperty, value); }
        #endregion
        #region Constructors
        public SettingsViewModel(GeneralViewModel general)
        {
            General = general;
        }
        #endregion
        #region Methods
        /// <summary>
        /// Any failure is only logged, leaving CanEditUsers at its previous value.
        /// </summary>
        public async Task LoadUserPermission()
        {
            try
            {
                CanEditUsers = await ServerConnection.HasPermission("UserUpdate");
            }
            catch (Exception exception)
            {
                App.LogException(exception);
            }
        }

        public async Task UpdateEditPage()
        {
            try
            {
                // Resetting every field to its registered default first means nothing from the
                // previous user survives, even when the user is null or the permission request
                // throws a ServerException; only name, image and permissions are refilled
                // afterwards.
                Image = (byte[])ImageProperty.DefaultMetadata.DefaultValue;
                Salutation = (int)SalutationProperty.DefaultMetadata.DefaultValue;
                Title = (string)TitleProperty.DefaultMetadata.DefaultValue;
                Firstname = (string)FirstnameProperty.DefaultMetadata.DefaultValue;
                Lastname = (string)LastnameProperty.DefaultMetadata.DefaultValue;
                Roles = (ObservableCollection<Role>)RolesProperty.DefaultMetadata.DefaultValue;
                Permissions = (ObservableCollection<Permission>)PermissionsProperty.DefaultMetadata.DefaultValue;

                if (SelectedUser != null)
                {
                    Firstname = SelectedUser.Firstname;
                    Lastname = SelectedUser.Lastname;
                    Image = SelectedUser.Image;
                    // The user is captured before the await so the result can be checked against
                    // whoever is selected once the request returns.
                    var user = SelectedUser;
                    var permissions = await ServerConnection.GetUserPermissions(user.ID);
                    if (SelectedUser == user)
                    {
                        Permissions = new ObservableCollection<Permission>(permissions);
                    }
                }
            }
            catch (ServerException exception)
            {
                // Cancel, show error.
                App.LogException(exception, true);
            }
        }

        /// <summary>
        /// After the upload the Image field is reassigned from the user, since the overload only
        /// changes the User object and the form's bound Image otherwise keeps the old array.
        /// </summary>
        public async Task ChangeProfilePicture()
        {
            if (SelectedUser != null)
            {
                await ChangeProfilePicture(SelectedUser);
                Image = SelectedUser.Image;
            }
        }

        public async Task ChangeProfilePicture(User user)
        {
            try
            {
                // DialogOpen stays true for the whole dialog and upload and is cleared in finally,
                // whether the user cancels, the file read fails or the server call throws.
                App.DialogOpen = true;
                var dialog = new OpenFileDialog
                {
                    Title = "Profilbild auswählen",
                    Multiselect = false,
                    DefaultExt = ".png",
                    Filter = "Bilder (*.png, *.jpg, *.jpeg)|*.png;*.jpg;*.jpeg"
                };
                bool? result = dialog.ShowDialog();
                // ShowDialog returns a nullable bool; only an explicit true continues, so
                // cancelling or closing the dialog changes nothing.
                if (result == true)
                {
                    string path = dialog.FileName;
                    byte[] data = File.ReadAllBytes(path);
                    await ServerConnection.SetProfilePicture(user.ID, data);
                    // The local image is only replaced after SetProfilePicture returns, so a
                    // failed upload leaves user.Image as it was.
                    user.Image = data;

                    // Matching by ID rather than reference keeps the logged-in user in General in
                    // step even when it is a different object for the same account.
                    if (user.ID == General.User.ID)
                    {
                        General.User.Image = data;
                    }
                }
            }
            catch (Exception exception)
            {
                App.LogException(exception, true);
            }
            finally
            {
                App.DialogOpen = false;
            }
        }
        #endregion
    }
}
