/*
 * Holds what the login window binds to: the shared GeneralViewModel, the typed user name and
 * whether the login button is enabled. It passes a sign-in on to GeneralViewModel.Login. The
 * password arrives as an argument and is never stored here. LoginEnabled is cleared for the length
 * of the call and set again in finally, so the button comes back whether the sign-in succeeds or
 * throws.
 */
using System.Threading.Tasks;
using System.Windows;

namespace Ticket.WPF.ViewModel
{
    /// <summary>
    /// View model of the login window; the sign-in itself is GeneralViewModel.Login.
    /// </summary>
    public class LoginViewModel : DependencyObject
    {
        public GeneralViewModel General
        {
            get { return (GeneralViewModel)GetValue(GeneralProperty); }
            set { SetValue(GeneralProperty, value); }
        }

        public string Username
        {
            get { return (string)GetValue(UsernameProperty); }
            set { SetValue(UsernameProperty, value); }
        }

        public bool LoginEnabled
        {
            get { return (bool)GetValue(LoginEnabledProperty); }
            set { SetValue(LoginEnabledProperty, value); }
        }

        public LoginViewModel(GeneralViewModel general)
        {
            General = general;
        }

        public async Task Login(string password)
        {
            try
            {
                LoginEnabled = false;
                await General.Login(Username, password);
            }
            finally
            {
                LoginEnabled = true;
            }
        }

        public static readonly DependencyProperty GeneralProperty = DependencyProperty.Register("General", typeof(GeneralViewModel), typeof(LoginViewModel));
        public static readonly DependencyProperty UsernameProperty = DependencyProperty.Register("Username", typeof(string), typeof(LoginViewModel), new PropertyMetadata(string.Empty));
        /// <summary>
        /// Defaults to false, so the bound control stays disabled until something sets it or a
        /// Login call finishes.
        /// </summary>
        public static readonly DependencyProperty LoginEnabledProperty = DependencyProperty.Register("LoginEnabled", typeof(bool), typeof(LoginViewModel), new PropertyMetadata(false));
    }
}
