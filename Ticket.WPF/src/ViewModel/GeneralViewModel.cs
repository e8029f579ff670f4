/*
 * Holds the signed-in session of the client as dependency properties and drives login, logout,
 * removal of stored credentials and user creation through ServerConnection. Login loads the own
 * account, the organization and every user with pictures, then signs in to the LORVAREL system
 * when stored credentials belong to this user. A failure in that second sign-in is logged and
 * clears the credentials without failing the login. Logout and DeleteGeniusCredentials also reset
 * the static session IDs on WebClient and LORVARELConnection.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using LORVAREL.Core.Connection;
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Values;
using Ticket.WPF.Connection;
using Ticket.WPF.Converter;
using Ticket.WPF.Data;
using Ticket.WPF.Dialog;
using Ticket.WPF.Util;
using Organization = Ticket.WPF.Data.Organization;
using User = Ticket.WPF.Data.User;
using WebClient = LORVAREL.Core.Connection.WebClient;

namespace Ticket.WPF.ViewModel;

public class GeneralViewModel : DependencyObject
{
    /// <summary>
    /// Each property is registered under its CLR property name with no metadata, so it starts as
    /// null.
    /// </summary>
    public static readonly DependencyProperty OrganizationProperty = DependencyProperty.Register(
        nameof(Organization), typeof(Organization), typeof(GeneralViewModel));
    public static readonly DependencyProperty UserProperty =
        DependencyProperty.Register(nameof(User), typeof(User), typeof(GeneralViewModel));
    public static readonly DependencyProperty LORVARELUserProperty =
        DependencyProperty.Register(nameof(LORVARELUser), typeof(LORVAREL.Core.Materials.Employee.User), typeof(GeneralViewModel));
    public static readonly DependencyProperty LORVARELCredentialsProperty = DependencyProperty.Register(
        nameof(LORVARELCredentials), typeof(Credentials), typeof(GeneralViewModel));

    public Organization Organization
    {
        get => (Organization) GetValue(OrganizationProperty);
        set => SetValue(OrganizationProperty, value);
    }

    public User User
    {
        get => (User) GetValue(UserProperty);
        set => SetValue(UserProperty, value);
    }

    public LORVAREL.Core.Materials.Employee.User LORVARELUser
    {
        get => (LORVAREL.Core.Materials.Employee.User) GetValue(LORVARELUserProperty);
        set => SetValue(LORVARELUserProperty, value);
    }

    public Credentials LORVARELCredentials
    {
        get => (Credentials) GetValue(LORVARELCredentialsProperty);
        set => SetValue(LORVARELCredentialsProperty, value);
    }

    /// <summary>
    /// The property is get-only, so Login and Logout clear this one collection rather than
    /// replacing it, and its change notifications keep reaching listeners.
    /// </summary>
    public ObservableCollection<User> Users { get; } = new ObservableCollection<User>();

    /// <summary>
    /// Only a missing picture maps to null; every other exception reaches the caller.
    /// </summary>
    private static async Task<byte[]?> GetProfilePictureOrNull(int userId)
    {
        try
        {
            return await ServerConnection.GetProfilePicture(userId);
        }
        catch (FileTooShortException)
        {
            // happens when no image has been uploaded yet -> ignore
            return null;
        }
    }

    public async Task Login(string username, string password)
    {
        // User must be set first, because the picture lookup and the credential storage below both
        // read it. Failures in the server calls up to the user list propagate out of Login.
        User = await ServerConnection.Login(username, password);

        // Get image of own account
        User.Image = await GetProfilePictureOrNull(User.ID);

        // Load for the client relevant data
        Organization = await ServerConnection.GetOrganization();

        // Clearing first keeps a second login from duplicating entries.
        Users.Clear();
        foreach (var user in await ServerConnection.GetUsers())
        {
            // Pictures load one user at a time. Unlike the own account, listed users get the
            // default picture when none exists.
            user.Image = await GetProfilePictureOrNull(user.ID);
            if (user.Image == null)
                user.Image = UserProfilePictureConverter.GetDefaultPicture();
            Users.Add(user);
        }

        // If credentials are stored for this user
        if (PasswordStorage.AreCredentialsStored(User))
        {
            try
            {
                LORVARELCredentials = PasswordStorage.RetrieveCredentials(User);
                // Credentials stored under a different ticket user ID are dropped and deleted from
                // storage.
                if (LORVARELCredentials.TicketID != User.ID)
                {
                    LORVARELCredentials = null;
                    PasswordStorage.DeleteCredentials(User);
                }
                else
                {
                    await LORVARELConnection.Connect(null, "Ticket", App.Version.ToString(), "", "");
                    // The library builds the message to sign; this app holds no signing key, so
                    // key and signature stay empty and the server decides on them.
                    var (time, _) = LORVARELConnection.GetLoginMessage(LORVARELCredentials.Username, LORVARELCredentials.Password);
                    var info = await LORVARELConnection.Login(LORVARELCredentials.Username, LORVARELCredentials.Password, string.Empty, time, string.Empty);
                    // Builds the linked user from the user and rank that the login returns.
                    LORVARELUser = new LORVAREL.Core.Materials.Employee.User(info.User, info.Rank);
                }
            }
            catch (Exception e)
            {
                // Stored credentials are kept here, unlike the ID mismatch above, so the next
                // login tries them again.
                LORVARELCredentials = null;
                App.LogException(e);
            }
        }
    }

    public async Task Logout()
    {
        // The server logout runs first; if it throws, no local state is cleared.
        await ServerConnection.Logout();

        Users.Clear();
        User = null;

        // The linked system is signed out only when a linked user exists; otherwise credentials
        // loaded from storage stay in LORVARELCredentials.
        if (LORVARELUser != null)
        {
            await LORVARELConnection.Logout();
            LORVARELUser = null;
            LORVARELCredentials = null;
            // Both static session IDs are reset so no session of the signed-out account remains.
            WebClient.LastSessionID = null;
            LORVARELConnection.SessionID = null;
        }
    }

    /// <summary>
    /// Deletes the stored credentials of the current User and resets the linked session locally,
    /// without calling LORVARELConnection.Logout.
    /// </summary>
    public void DeleteGeniusCredentials()
    {
        PasswordStorage.DeleteCredentials(User);
        LORVARELCredentials = null;
        LORVARELUser = null;
        WebClient.LastSessionID = null;
        LORVARELConnection.SessionID = null;
    }

    public async Task<User> CreateUser()
    {
        try
        {
            // The finally block resets this flag on every exit, including exceptions other than
            // ServerException.
            App.DialogOpen = true;
            
            var dialog = new UserDialog();
            var result = dialog.ShowDialog();

            if (result == true)
            {
                // Mail and username are trimmed and lowercased; title and names are only trimmed.
                var user = await ServerConnection.CreateUser(dialog.Mail.Trim().ToLower(),
                    dialog.Username.Trim().ToLower(), dialog.UserTitle.Trim(), dialog.Firstname.Trim(),
                    dialog.Lastname.Trim());
                // The new user is added without a picture lookup.
                Users.Add(user);
                return user;
            }
        }
        catch (ServerException e)
        {
            App.LogException(e, true);
        }
        finally
        {
            App.DialogOpen = false;
        }

        // Null means the dialog was cancelled or the server rejected the request.
        return null;
    }
}
