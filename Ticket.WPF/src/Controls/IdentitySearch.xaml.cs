/*
 * Lists identities and reports a choice through events: clicking an item bound to an identity
 * raises IdentitySelected with it, and the cancel button raises Cancel. The control keeps no
 * state, and it is up to the subscriber to act on either event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ticket.WPF.Controls
{
	/// <summary>
	/// Interaction logic for IdentitySearch.xaml
	/// </summary>
	public partial class IdentitySearch : UserControl
	{
		public class IdentitySelectedArgs : EventArgs
		{
			public Data.Identity Identity { get; }
			public IdentitySelectedArgs( Data.Identity id )
			{
				Identity = id;
			}
		}
		public event EventHandler<IdentitySelectedArgs> IdentitySelected;
		public event EventHandler Cancel;

		public IdentitySearch()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Items whose data context is not an identity raise nothing.
		/// </summary>
		private void SelectIdentity_PreviewMouseDown( object sender, MouseButtonEventArgs e )
		{
			if ( ( sender as FrameworkElement )?.DataContext is Data.Identity id )
			{
				IdentitySelected?.Invoke( this, new IdentitySelectedArgs( id ) );
			}
		}
		private void Cancel_Click( object sender, RoutedEventArgs e )
		{
			Cancel?.Invoke( this, EventArgs.Empty );
		}
	}
}
