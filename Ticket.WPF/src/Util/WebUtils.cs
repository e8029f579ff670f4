using Microsoft.Win32;
using System.Diagnostics;

namespace Ticket.WPF.Util
{
    public static partial class WebUtils
    {
        public enum InstallType
        {
            NotInstalled,
            Installed,
        }

        public record InstallInfo(InstallType InstallType);

        /// <summary>
        /// Client id of the WebView2 Evergreen runtime in EdgeUpdate's registry keys.
        /// </summary>
        private const string WebViewClientKey = @"Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}";

        /// <summary>
        /// Finds the WebView2 runtime the way Microsoft documents it: the "pv" version under
        /// EdgeUpdate's client key, machine-wide (64- and 32-bit view) or for the current user.
        /// A missing, empty or "0.0.0.0" version means not installed.
        /// </summary>
        public static InstallInfo GetInstallInfo()
        {
            string? version = ReadVersion(Registry.LocalMachine, @"SOFTWARE\WOW6432Node\" + WebViewClientKey)
                ?? ReadVersion(Registry.LocalMachine, @"SOFTWARE\" + WebViewClientKey)
                ?? ReadVersion(Registry.CurrentUser, @"Software\" + WebViewClientKey);
            return new InstallInfo(version is null ? InstallType.NotInstalled : InstallType.Installed);
        }

        /// <summary>
        /// Downloads an installer into %TEMP%/dorbevel_ticket and starts it.
        /// </summary>
        public static async Task<Process?> DownloadAndStart(string url, string fileName, string arguments = "")
        {
            string file = Path.Combine(Path.GetTempPath(), "dorbevel_ticket", fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(file)!);
            using (HttpClient client = new HttpClient())
            {
                await File.WriteAllBytesAsync(file, await client.GetByteArrayAsync(url));
            }
            return Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = true });
        }

        private static string? ReadVersion(RegistryKey root, string path)
        {
            using RegistryKey? key = root.OpenSubKey(path);
            string? version = key?.GetValue("pv") as string;
            return string.IsNullOrWhiteSpace(version) || version == "0.0.0.0" ? null : version;
        }
    }
}
