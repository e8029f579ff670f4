/*
 * Code-behind for the start page, which passes each button click to the LandingPageViewModel taken
 * from the DataContext, or to App.MainViewModel when creating a pool. Logging out asks for
 * confirmation first when more than one window is open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Ticket.WPF.Dialog;
using Ticket.WPF.ViewModel;

namespace Ticket.WPF.Controls
{
	/// <summary>
	/// Interaction logic for LandingPage.xaml
	/// </summary>
	public partial class LandingPage : UserControl
	{
		LandingPageViewModel model;

		public LandingPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// model is refreshed on every DataContext change and becomes null if the new context is
		/// another type.
		/// </summary>
		private void UserControl_DataContextChanged( object sender, DependencyPropertyChangedEventArgs e )
		{
			model = DataContext as LandingPageViewModel;
		}

		#region Click Handler

		private void PoolSelected_Click( object sender, RoutedEventArgs e )
		{
			if ( sender is FrameworkElement frame && frame.DataContext is PoolViewModel pool )
			{
				model.ShowPool( pool );
			}
		}
		private void ActivityLog_Click( object sender, RoutedEventArgs e )
		{
			model.OpenActivityLog();
		}
		private async void CreatePool_Click( object sender, RoutedEventArgs e )
		{
			await App.MainViewModel.CreatePool();
		}
		private void Settings_Click( object sender, RoutedEventArgs e )
		{
			model.OpenSettings();
		}
		/// <summary>
		/// App.DialogOpen stays true while the confirmation dialog is shown and is reset however
		/// the dialog closes.
		/// </summary>
		private async void Logout_Click( object sender, RoutedEventArgs e )
		{
			if ( Application.Current.Windows.Count > 1 )
			{
				App.DialogOpen = true;
				ConfirmDialog dialog = new ConfirmDialog( "Beim Abmelden werden alle Fenster geschlossen." );
				if ( dialog.ShowDialog() == true )
				{
					await model.Logout();
				}
				App.DialogOpen = false;
			}
			else
			{
				await model.Logout();
			}
		}
		#endregion
	}
}
