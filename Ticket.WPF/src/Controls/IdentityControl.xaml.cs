/*
 * Lets the user edit one identity and its mail entries through popups: naming it, merging it into
 * another identity, creating a new identity from a mail entry, moving a mail entry to another
 * identity, or copying the address. Each popup is opened by one handler and finished by a save,
 * select or cancel handler. The fields source, target and entry carry the choice made when a popup
 * opens through to the handler that finishes it. Server calls go through ServerConnection with the
 * pool id from GetPoolId, so the DataContext must be a TicketViewModel or a PoolViewModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Ticket.WPF.Connection;
using Ticket.WPF.Data;

namespace Ticket.WPF.Controls
{
	/// <summary>
	/// Interaction logic for IdentityControl.xaml
	/// </summary>
	public partial class IdentityControl : UserControl
	{
		/// <summary>
		/// Payload raised after the server has accepted an identity built in
		/// CreateFromEntrySave_Click.
		/// </summary>
		public class IdentityCreatedArgs : EventArgs
		{
			public Identity Identity { get; }
			public IdentityCreatedArgs( Identity identity )
			{
				Identity = identity;
			}
		}
		/// <summary>
		/// Payload for IdentitiesMerged, where Source is the identity merged into Target.
		/// </summary>
		public class IdentitiesMergedArgs : EventArgs
		{
			public Identity Source { get; }
			public Identity Target { get; }
			public IdentitiesMergedArgs( Identity source, Identity target )
			{
				Source = source;
				Target = target;
			}
		}
		/// <summary>
		/// Carries the displayed identity and the mail entry whose hyperlink was clicked.
		/// </summary>
		public class MailClickArgs : EventArgs
		{
			public Identity Source { get; }
			public Identity.IdentityMail Mail { get; }
			public MailClickArgs( Identity source, Identity.IdentityMail mail )
			{
				Source = source;
				Mail = mail;
			}
		}
		public class PhoneClickArgs : EventArgs
		{
			public Identity Source { get; }
			public string Phone { get; }
			public PhoneClickArgs( Identity source, string phone )
			{
				Source = source;
				Phone = phone;
			}
		}
		public event EventHandler<IdentityCreatedArgs> IdentityCreated;
		public event EventHandler<IdentitiesMergedArgs> IdentitiesMerged;
		public event EventHandler<MailClickArgs> MailClick;

		/// <summary>
		/// The identity the control shows; most handlers do nothing when it is null.
		/// </summary>
		public Identity Identity
		{
			get { return (Identity)GetValue( IdentityProperty ); }
			set { SetValue( IdentityProperty, value ); }
		}
		public static readonly DependencyProperty IdentityProperty = DependencyProperty.Register( "Identity", typeof( Identity ), typeof( IdentityControl ), new PropertyMetadata( null ) );

		/// <summary>
		/// NewFirstname and NewLastname hold the names typed into the create-from-entry popup, and
		/// both are reset to empty after save or cancel so the next popup starts blank.
		/// </summary>
		public string NewFirstname
		{
			get { return (string)GetValue( NewFirstnameProperty ); }
			set { SetValue( NewFirstnameProperty, value ); }
		}
		public static readonly DependencyProperty NewFirstnameProperty = DependencyProperty.Register( "NewFirstname", typeof( string ), typeof( IdentityControl ), new PropertyMetadata( string.Empty ) );

		public string NewLastname
		{
			get { return (string)GetValue( NewLastnameProperty ); }
			set { SetValue( NewLastnameProperty, value ); }
		}
		public static readonly DependencyProperty NewLastnameProperty = DependencyProperty.Register( "NewLastname", typeof( string ), typeof( IdentityControl ), new PropertyMetadata( string.Empty ) );

		/// <summary>
		/// source, target and entry hold what was picked when a popup opened until its select or
		/// cancel handler runs.
		/// </summary>
		Identity source;
		Identity target;
		object entry;

		public IdentityControl()
		{
			InitializeComponent();
		}

		#region CreateNew

		private void CreateIdentity_PreviewMouseDown( object sender, MouseButtonEventArgs e )
		{
			CreateNewPopup.IsOpen = true;
		}
		/// <summary>
		/// Sends the bound Identity, with the names edited in the popup, as an update; a failure is
		/// only logged, and the popup closes either way.
		/// </summary>
		private async void CreateNewSave_Click( object sender, RoutedEventArgs e )
		{
			if ( Identity != null )
			{
				try
				{
					await ServerConnection.UpdateIdentity( GetPoolId(), Identity );
				}
				catch ( Exception ex )
				{
					App.LogException( ex );
				}
			}
			CreateNewPopup.IsOpen = false;
		}
		/// <summary>
		/// Cancelling blanks both names on the bound Identity itself rather than restoring earlier
		/// values.
		/// </summary>
		private void CreateNewCancel_Click( object sender, RoutedEventArgs e )
		{
			if ( Identity != null )
			{
				Identity.Firstname = string.Empty;
				Identity.Lastname = string.Empty;
			}
			CreateNewPopup.IsOpen = false;
		}

		#endregion
		#region Add to Existing

		/// <summary>
		/// Records the shown identity as the merge source, then fills the picker from whichever
		/// view model is the DataContext.
		/// </summary>
		private void AddToExisting_PreviewMouseDown( object sender, MouseButtonEventArgs e )
		{
			if ( Identity != null )
			{
				// compare to the remaining identities
				source = Identity;
				
				if ( DataContext is ViewModel.PoolViewModel pool )
				{
					// Only identities with at least one non-blank name are offered, so Firstname
					// "" with Lastname "Meier" is listed, while "" with " " is not.
					IdentityList.ItemsSource = pool.IdentityList.Where( x => ( string.IsNullOrWhiteSpace( x.Firstname ) == false || string.IsNullOrWhiteSpace( x.Lastname ) == false ) );
					AddToExistingPopup.IsOpen = true;
				}

				if ( DataContext is ViewModel.TicketViewModel ticket )
				{
					IdentityList.ItemsSource = ticket.Pool.IdentityList.Where( x => ( string.IsNullOrWhiteSpace( x.Firstname ) == false || string.IsNullOrWhiteSpace( x.Lastname ) == false ) );
					AddToExistingPopup.IsOpen = true;
				}
			}
		}
		/// <summary>
		/// The merge goes to the server first; target.Merge, the IdentitiesMerged event and the
		/// view model updates run only if that call did not throw.
		/// </summary>
		private async void SelectIdentity_PreviewMouseDown( object sender, MouseButtonEventArgs e )
		{
			if ( (sender as FrameworkElement)?.DataContext is Identity id )
			{
				target = id;
				try
				{
					await ServerConnection.MergeIdentities( GetPoolId(), source.ID, target.ID );
					target.Merge( source );

					IdentitiesMergedArgs args = new IdentitiesMergedArgs( source, target );

					IdentitiesMerged?.Invoke( this, args );

					// Both view model kinds refresh their identity lists from the same args, and
					// the pool view also selects the merge target.
					if ( DataContext is ViewModel.TicketViewModel ticket )
					{
						ticket.UpdateIdentities( args );
					}
					if ( DataContext is ViewModel.PoolViewModel pool )
					{
						pool.UpdateIdentities( args );
						pool.SelectedIdentity = id;
					}
				}
				catch ( Exception ex )
				{
					App.LogException( ex );
				}
			}
			AddToExistingPopup.IsOpen = false;
		}
		private void AddToExistingCancel_Click( object sender, RoutedEventArgs e )
		{
			source = null;
			target = null;
			AddToExistingPopup.IsOpen = false;
		}

        #endregion
        #region New Identity from entry

        private void CreateIdentityFromEntry_Click( object sender, RoutedEventArgs e )
		{
			if ( ( sender as FrameworkElement )?.DataContext is Identity.IdentityMail mail )
			{
				entry = mail;
				CreateFromEntryPopup.IsOpen = true;
			}
		}
		/// <summary>
		/// Builds a new identity from the popup names, attaches the picked mail entry if there is
		/// one, and creates it on the server.
		/// </summary>
		private async void CreateFromEntrySave_Click( object sender, RoutedEventArgs e )
		{
			Identity id = new Identity() { Firstname = NewFirstname, Lastname = NewLastname, Created = DateTime.Now, IsExtern = false };
			if ( entry is Identity.IdentityMail mail )
			{
				id.Mail.Add( mail );
			}

			try
			{
				await ServerConnection.CreateIdentity( GetPoolId(), id );
				// Each mail entry is pointed at id.ID, saved, and removed from the displayed
				// identity's list, so it then shows only under the new identity.
				foreach ( var m in id.Mail )
				{
					m.Identity = id.ID;
					await ServerConnection.UpdateIdentityMail( GetPoolId(), id.ID, m );
					Identity.Mail.Remove( m );
				}
				IdentityCreated?.Invoke( this, new IdentityCreatedArgs( id ) );
			}
			catch ( Exception ex )
			{
				App.LogException( ex );
			}
			

			// The reset runs whether or not the server calls succeeded.
			NewFirstname = string.Empty;
			NewLastname = string.Empty;
			entry = null;

			CreateFromEntryPopup.IsOpen = false;
		}
		private void CreateFromEntryCancel_Click( object sender, RoutedEventArgs e )
		{
			NewFirstname = string.Empty;
			NewLastname = string.Empty;
			entry = null;

			CreateFromEntryPopup.IsOpen = false;
		}

        #endregion
        #region Move to existing

        /// <summary>
        /// Clearing entry first keeps a selection from an earlier popup from being moved when this
        /// sender carries no mail entry.
        /// </summary>
        private void MoveEntry_Click( object sender, RoutedEventArgs e )
		{
			entry = null;
			if ( sender is FrameworkElement frame && frame.DataContext is Identity.IdentityMail mail )
			{
				entry = mail;
			}

			if ( entry != null )
			{
				if ( DataContext is ViewModel.PoolViewModel pool )
				{
					MoveIdentityList.ItemsSource = pool.IdentityList.Where( x => ( string.IsNullOrWhiteSpace( x.Firstname ) == false || string.IsNullOrWhiteSpace( x.Lastname ) == false ) );
					MoveEntryToExistingPopup.IsOpen = true;
				}

				if ( DataContext is ViewModel.TicketViewModel ticket )
				{
					MoveIdentityList.ItemsSource = ticket.Pool.IdentityList.Where( x => ( string.IsNullOrWhiteSpace( x.Firstname ) == false || string.IsNullOrWhiteSpace( x.Lastname ) == false ) );
					MoveEntryToExistingPopup.IsOpen = true;
				}
			}
		}
		/// <summary>
		/// Reassigns the mail entry to the chosen identity, saves it, then moves it between the two
		/// local Mail collections; entry is cleared and the popup closed even when the guard fails.
		/// </summary>
		private async void SelectIdentityForMove_PreviewMouseDown( object sender, MouseButtonEventArgs e )
		{
			if ( sender is FrameworkElement frame && frame.DataContext is Identity id && Identity != null )
			{
				if ( entry is Identity.IdentityMail mail )
				{
					try
					{
						mail.Identity = id.ID;
						await ServerConnection.UpdateIdentityMail( GetPoolId(), Identity.ID, mail );
						id.Mail.Add( mail );
						Identity.Mail.Remove( mail );
					}
					catch ( Exception ex )
					{
						App.LogException( ex );
					}
				}
			}
			entry = null;
			MoveEntryToExistingPopup.IsOpen = false;
		}
		private void MoveToExistingCancel_Click( object sender, RoutedEventArgs e )
		{
			entry = null;
			MoveEntryToExistingPopup.IsOpen = false;
		}

        #endregion
        #region Copy

        /// <summary>
        /// Puts only the address text of the mail entry on the clipboard.
        /// </summary>
        private void CopyEntry_Click( object sender, RoutedEventArgs e )
		{
			if ( ( sender as FrameworkElement )?.DataContext is Identity.IdentityMail mail )
			{
				Clipboard.SetText( mail.Mail );
			}
		}

		#endregion

		/// <summary>
		/// Raises MailClick only when an identity is shown and the hyperlink is bound to a mail
		/// entry.
		/// </summary>
		private void Mail_Click( object sender, RoutedEventArgs e )
		{
			if ( Identity != null )
			{
				if ( sender is Hyperlink link && link.DataContext is Identity.IdentityMail mail )
				{
					MailClick?.Invoke( this, new MailClickArgs( Identity, mail ) );
				}
			}
		}
		private void Phone_Click( object sender, RoutedEventArgs e )
		{
		}

		/// <summary>
		/// Tries the ticket view model before the pool view model; any other DataContext throws
		/// InvalidOperationException, which each async caller catches and logs.
		/// </summary>
		private int GetPoolId()
		{
			if ( DataContext is ViewModel.TicketViewModel ticket )
			{
				return ticket.Pool.Pool.ID;
			}
			if ( DataContext is ViewModel.PoolViewModel pool )
			{
				return pool.Pool.ID;
			}
			throw new InvalidOperationException( "Es wurde kein Pool angegeben" );
		}
	}
}
