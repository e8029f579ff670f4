/*
 * Shows the version and changelog of an update and, once the window loads, downloads the updater
 * and its asset into a fresh temporary folder, signs out, starts the updater and shuts the
 * application down. Any failure on that path is logged without a dialog and sets ShowManual, and
 * the download button opens the download page and closes the dialog. The changelog entries read in
 * the constructor are also passed to the updater as release notes.
 */
using LORVAREL.Core.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Ticket.WPF.Connection;

namespace Ticket.WPF.Dialog
{
    /// <summary>
    /// Interaction logic for UpdateDialog.xaml
    /// </summary>
    public partial class UpdateDialog : Window
    {
        public ObservableCollection<string> Changelog { get; } = new ObservableCollection<string>();

        public string Version
        {
            get { return (string)GetValue(VersionProperty); }
            set { SetValue(VersionProperty, value); }
        }

        public static readonly DependencyProperty VersionProperty =
            DependencyProperty.Register("Version", typeof(string), typeof(UpdateDialog), new PropertyMetadata(string.Empty));

        public bool ShowManual
        {
            get { return (bool)GetValue(ShowManualProperty); }
            set { SetValue(ShowManualProperty, value); }
        }

        public static readonly DependencyProperty ShowManualProperty =
            DependencyProperty.Register("ShowManual", typeof(bool), typeof(UpdateDialog), new PropertyMetadata(false));

        public UpdateDialog(JSONObject versionInfo)
        {
            InitializeComponent();
            // Reads the version and changelog keys; the changelog is read as an array of strings.
            Version = $"Version {versionInfo["version"].String}";

            foreach (string item in versionInfo["changelog"].Array.Select(x => x.String))
            {
                Changelog.Add(item);
            }
        }

        private void Border_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left) DragMove();
        }

        /// <summary>
        /// An event handler has to be async void, so failures from the download are caught here;
        /// without the try block they would go unhandled.
        /// </summary>
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                await DownloadUpdate();
            }
            catch (Exception ex)
            {
                App.LogException(ex, showDialog: false);
                ShowManual = true;
            }
        }

        private void Download_Click(object sender, RoutedEventArgs e)
        {
            // UseShellExecute lets the shell open the address in the default browser.
            Process.Start(new ProcessStartInfo("https://project002.downloads.example/application/") { UseShellExecute = true });
            Close();
        }

        private async Task DownloadUpdate()
        {
            string root = Path.Combine(Path.GetTempPath(), "dorbevel_ticket");
            // Deleting and recreating the folder means no files from an earlier run remain beside
            // the new updater.
            if (Directory.Exists(root)) Directory.Delete(root, true);
            Directory.CreateDirectory(root);

            string updatePath = Path.Combine(root, "updater.exe");
            byte[] update = await ServerConnection.GetUpdater();
            await File.WriteAllBytesAsync(updatePath, update);

            string assetPath = Path.Combine(root, "asset.zip");
            byte[] asset = await ServerConnection.GetUpdaterAsset();
            await File.WriteAllBytesAsync(assetPath, asset);

            // Sign-out failures are swallowed so they cannot keep the update from starting.
            if (App.General?.User != null)
            {
                try
                {
                    await App.General.Logout();
                }
                catch (Exception)
                { 
                    
                }
            }

            string releaseNotes =  string.Join(";", Changelog.ToArray());
            string dir = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            ProcessStartInfo info = new ProcessStartInfo(updatePath) { WorkingDirectory = root };
            // ArgumentList quotes each item on its own, so paths and notes with spaces arrive as
            // single arguments in this order: asset path, folder of the running executable, the
            // name Ticket, release notes.
            info.ArgumentList.Add(assetPath);
            info.ArgumentList.Add(dir);
            info.ArgumentList.Add("Ticket");
            info.ArgumentList.Add(releaseNotes);
            Process.Start(info);
            // Shutdown follows straight after starting the updater, without waiting for it to
            // finish.
            Application.Current.Shutdown();
        }
    }
}
