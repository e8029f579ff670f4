/*
 * Code-behind for the login form: it takes its LoginViewModel from DataContext, enables login only
 * while both username and password are non-blank, and passes the PasswordBox text to the model's
 * Login. On success it opens the password change window for a temporary password, otherwise the
 * main window, then closes itself.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LORVAREL.Core.Exceptions;
using Ticket.WPF.Connection;
using Ticket.WPF.ViewModel;

namespace Ticket.WPF.View
{
	/// <summary>
	/// Interaction logic for LoginWindow.xaml
	/// </summary>
	public partial class LoginWindow : Window
	{
		private LoginViewModel model;

		public LoginWindow()
		{
			InitializeComponent();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			Title = $"Ticket - {App.Version}";
			MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			LocalServer.Stop();
		}

		private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// The handlers below assume DataContext is a LoginViewModel.
			model = DataContext as LoginViewModel;
		}

		private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			// The password is read from the control because PasswordBox.Password is not a bindable
			// dependency property.
			model.LoginEnabled = !string.IsNullOrWhiteSpace(model.Username) && !string.IsNullOrWhiteSpace(PasswordBox.Password);
		}

		private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
		{
			model.LoginEnabled = !string.IsNullOrWhiteSpace(model.Username) && !string.IsNullOrWhiteSpace(PasswordBox.Password);
		}

		private async void PasswordBox_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Enter logs in only when the button would be enabled.
			if (e.Key == Key.Enter && model.LoginEnabled)
			{
				await Login();
			}
		}

		private async void Login_Click(object sender, RoutedEventArgs e)
		{
			await Login();
		}

		private async Task Login()
		{
			try
			{
				await model.Login(PasswordBox.Password);

				if (model.General.User.IsTemporaryPassword)
				{
					new ChangePasswordWindow(true).Show();
				}
				else
				{
					new MainWindow().Show();
				}
				// Close is reached only on success; Window_Closing then stops LocalServer.
				Close();
			}
			catch (ServerException ex)
			{
				// Passing false writes the log file without an error dialog, and the window stays
				// open for another attempt.
				App.LogException(ex, false);
				return;
			}
		}
	}
}
