using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Ticket.WPF.Connection;
using Ticket.WPF.Dialog;
using Ticket.WPF.Util;
using Ticket.WPF.View;
using Ticket.WPF.ViewModel;
using static Ticket.WPF.Util.WebUtils;

namespace Ticket.WPF
{
	public partial class App : Application
	{
		public const bool IsDebug =
#if DEBUG
			true;
#else
			false;
#endif

		public static event PropertyChangedEventHandler? StaticPropertyChanged;

		private static void OnStaticPropertyChanged(string propertyName)
		{
			StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(propertyName));
		}

		private static GeneralViewModel general;
		private static LoginViewModel login;
		private static ChangePasswordViewModel changePassword;
		private static MainViewModel mainViewModel;

		private static bool dialogOpen;
		private static bool galleryOpen;

		public static Version Version { get; } = Assembly.GetExecutingAssembly().GetName().Version;
		public static bool ShowReleaseNotes { get; private set; }

		public static string RootPath { get; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Dorbevel", "ticket");

		public static GeneralViewModel General
		{
			get => general;
			private set
			{
				general = value;
				OnStaticPropertyChanged(nameof(General));
			}
		}
		public static LoginViewModel Login
		{
			get => login;
			private set
			{
				login = value;
				OnStaticPropertyChanged(nameof(Login));
			}
		}

		public static ChangePasswordViewModel ChangePassword
		{
			get => changePassword;
			private set
			{
				changePassword = value;
				OnStaticPropertyChanged(nameof(ChangePassword));
			}
		}

		public static MainViewModel MainViewModel
		{
			get => mainViewModel;
			private set
			{
				mainViewModel = value;
				OnStaticPropertyChanged(nameof(MainViewModel));
			}
		}

		[Obsolete]
		public static bool DialogOpen
		{
			get => dialogOpen;
			set
			{
				dialogOpen = value;
				OnStaticPropertyChanged(nameof(DialogOpen));
			}
		}

		[Obsolete]
		public static bool GalleryOpen
		{
			get => galleryOpen;
			set
			{
				galleryOpen = value;
				OnStaticPropertyChanged(nameof(GalleryOpen));
			}
		}

		public static event EventHandler? LogoutRequested;

		protected override async void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);

			// Register exception handler
			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
			Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;

			ShowReleaseNotes = e.Args.Contains("--releasenotes");

			LaunchWindow launch = new LaunchWindow();
			launch.Show();

			CleanTemp();
			await CheckUpdate();
			launch.Close();
		}

		protected override void OnExit(ExitEventArgs e)
		{
			base.OnExit(e);

			CleanTemp();
		}

		private static void CleanTemp()
		{
			try
			{
				Directory.Delete(TempFile.Folder, true);
				Directory.Delete(WebUtils.WebCacheFolder, true);
			}
			catch (Exception)
			{

			}
		}

		private async Task CheckUpdate()
		{
			try
			{
				var info = await ServerConnection.GetVersionInfo(CancellationToken.None);
				Version newVersion = new Version(info["version"].String);

				var webinfo = WebUtils.GetInstallInfo();
				if (Version < newVersion)
				{
					new UpdateDialog(info).Show();
				}
				else if (webinfo.InstallType == InstallType.NotInstalled)
				{
					new WebViewInstallDialog().Show();
				}
				else
				{
					SetViewModels();
					new LoginWindow().Show();
				}
			}
			catch (Exception ex)
			{
				LogException(ex);
			}
		}

		public static void SetViewModels()
		{
			if (MainViewModel is not null)
				MainViewModel.KeepUpdating = false;
			General = new GeneralViewModel();
			Login = new LoginViewModel(General);
			ChangePassword = new ChangePasswordViewModel(General);
			MainViewModel = new MainViewModel(General);
		}

		public static async Task RequestLogout(object s, EventArgs e)
		{
			try
			{
				MainViewModel.KeepUpdating = false;
				await General.Logout();
			}
			catch (Exception ex)
			{
				LogException(ex);
			}
			finally
			{
				SetViewModels();
				new LoginWindow().Show();
			}

			LogoutRequested?.Invoke(s, e);
		}

		private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			LogException(e.ExceptionObject as Exception);
		}

		private static void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			Current.Dispatcher.Invoke(() => LogException(e.Exception));
		}

		public static void LogException(Exception? ex, bool showDialog = true)
		{
			try
			{
				if (ex is OperationCanceledException) return;

				if (ex is HTMLException htmlex)
				{
					//Exception in HTML requests
					string filehtml = Path.Combine("logs", $"{DateTime.Now:yyyy-MM-dd-HH-mm-ss}.html");
					Directory.CreateDirectory(Path.GetDirectoryName(filehtml));
					File.WriteAllText(filehtml, htmlex.Html);
					Process.Start(new ProcessStartInfo(filehtml) { UseShellExecute = true }); //open in browser
				}
				else if (ex is LORVAREL.Core.Exceptions.ServerException serverex && serverex.ErrorCode == 1000 && showDialog)
				{
					bool prevOpen = DialogOpen;
					DialogOpen = true;
					new ErrorDialog("Das hat leider nicht geklappt, bitte versuche es noch einmal.").ShowDialog();
					DialogOpen = prevOpen;
					return;
				}

				string file = Path.Combine("logs", $"{DateTime.Now:yyyy-MM-dd-HH-mm-ss}.txt");
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				StringBuilder sb = new StringBuilder()
					.AppendLine(DateTime.Now.ToString())
					.AppendLine(ex.GetType().ToString())
					.AppendLine(ex.Message)
					.AppendLine(ex.StackTrace);
				if (ex.InnerException is not null)
				{
					sb.AppendLine()
						.AppendLine("Inner exception:")
						.AppendLine(ex.InnerException.GetType().ToString())
						.AppendLine(ex.InnerException.Message)
						.AppendLine(ex.InnerException.StackTrace);
				}
				File.WriteAllText(file, sb.ToString());

				if (showDialog)
				{
					bool prevOpen = DialogOpen;
					DialogOpen = true;
					new ErrorDialog(ex).ShowDialog();
					DialogOpen = prevOpen;
				}
			}
			catch (Exception)
			{

			}
		}
	}
}
