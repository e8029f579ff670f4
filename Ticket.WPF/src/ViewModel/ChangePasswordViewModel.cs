/*
 * Holds the state of a WPF password-change form in dependency properties so that bindings follow
 * General, ErrorMessage and SaveEnabled. The view calls PasswordChanged as the two entries change,
 * which allows saving only when they match. SaveNewPassword then sends the password to the server
 * and clears the user's temporary-password flag.
 */
using System.Threading.Tasks;
using System.Windows;
using Ticket.WPF.Connection;

namespace Ticket.WPF.ViewModel
{
    public class ChangePasswordViewModel : DependencyObject
    {
        public GeneralViewModel General
        {
            get { return (GeneralViewModel)GetValue(GeneralProperty); }
            set { SetValue(GeneralProperty, value); }
        }

        public string ErrorMessage
        {
            get { return (string)GetValue(ErrorMessageProperty); }
            set { SetValue(ErrorMessageProperty, value); }
        }

        public bool SaveEnabled
        {
            get { return (bool)GetValue(SaveEnabledProperty); }
            set { SetValue(SaveEnabledProperty, value); }
        }



        public ChangePasswordViewModel(GeneralViewModel general)
        {
            General = general;
        }

        public void PasswordChanged(string pw1, string pw2)
        {
            // Strings compare by value, so two empty entries count as a match and enable saving.
            if (pw1 != pw2)
            {
                ErrorMessage = "Die Passwörter stimmen nicht überein";
                SaveEnabled = false;
            }
            else
            {
                ErrorMessage = string.Empty;
                SaveEnabled = true;
            }
        }

        public async Task SaveNewPassword(string password)
        {
            try
            {
                // Saving is turned off during the server call. The finally block turns it back on
                // even if the call throws, but the flag is cleared only after success.
                SaveEnabled = false;
                await ServerConnection.ChangePassword(password);
                General.User.IsTemporaryPassword = false;
            }
            finally
            {
                SaveEnabled = true;
            }
        }
        public static readonly DependencyProperty GeneralProperty = DependencyProperty.Register("General", typeof(GeneralViewModel), typeof(ChangePasswordViewModel));
        public static readonly DependencyProperty ErrorMessageProperty = DependencyProperty.Register("ErrorMessage", typeof(string), typeof(ChangePasswordViewModel), new PropertyMetadata(string.Empty));
        /// <summary>
        /// Defaults to false, so saving stays off until PasswordChanged reports a match.
        /// </summary>
        public static readonly DependencyProperty SaveEnabledProperty = DependencyProperty.Register("SaveEnabled", typeof(bool), typeof(ChangePasswordViewModel), new PropertyMetadata(false));
    }
}
