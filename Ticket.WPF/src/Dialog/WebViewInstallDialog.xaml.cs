/*
 * Offers to install the WebView2 runtime and, once the runtime is found, hands over to the login
 * window. Install_Click downloads and runs the bootstrapper, waits for it to exit, then checks the
 * registry again through WebUtils.GetInstallInfo. Only a detected runtime leads to
 * App.SetViewModels, a new LoginWindow and closing this dialog. Message carries the progress text,
 * and CanInstall is cleared while an install runs.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using Ticket.WPF.Util;
using Ticket.WPF.View;

namespace Ticket.WPF.Dialog
{
    /// <summary>
    /// Opens at start instead of the login when the WebView2 runtime is missing. Installs it with
    /// Microsoft's Evergreen bootstrapper and then goes on to the login.
    /// </summary>
    public partial class WebViewInstallDialog : Window
    {
        private const string BootstrapperUrl = "https://go.microsoft.com/fwlink/p/?LinkId=2124703";

        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register(nameof(Message), typeof(string), typeof(WebViewInstallDialog), new PropertyMetadata(string.Empty));
        /// <summary>
        /// Starts true, so Install can be used as soon as the window opens.
        /// </summary>
        public static readonly DependencyProperty CanInstallProperty = DependencyProperty.Register(nameof(CanInstall), typeof(bool), typeof(WebViewInstallDialog), new PropertyMetadata(true));

        public string Message { get => (string)GetValue(MessageProperty); set => SetValue(MessageProperty, value); }
        public bool CanInstall { get => (bool)GetValue(CanInstallProperty); set => SetValue(CanInstallProperty, value); }

        public WebViewInstallDialog()
        {
            InitializeComponent();
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left) DragMove();
        }

        private async void Install_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Cleared for the whole install. The finally block sets it back in every outcome,
                // including the early return and a success that has already closed the window.
                CanInstall = false;
                Message = "Die WebView2 Runtime wird installiert...";

                using (Process? process = await WebUtils.DownloadAndStart(BootstrapperUrl, "MicrosoftEdgeWebview2Setup.exe", "/install"))
                {
                    // A null process means nothing was started, so there is nothing to wait for
                    // and the registry check decides alone.
                    if (process is not null) await process.WaitForExitAsync();
                }

                // The installer's exit code is never read; only the registry shows whether the
                // runtime is there. For example, an installer the user cancels ends here with the
                // message.
                if (WebUtils.GetInstallInfo().InstallType == WebUtils.InstallType.NotInstalled)
                {
                    Message = "Die Installation wurde nicht abgeschlossen.";
                    return;
                }

                // Runs only once the runtime is found, and before the login window is created.
                App.SetViewModels();
                new LoginWindow().Show();
                Close();
            }
            catch (Exception ex)
            {
                // Download, start and wait errors all end here. The error is logged and CanInstall
                // is reset, so the user can try again.
                Message = "Die Installation ist fehlgeschlagen.";
                App.LogException(ex);
            }
            finally
            {
                CanInstall = true;
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Leaves without opening a login window.
            Close();
        }
    }
}
