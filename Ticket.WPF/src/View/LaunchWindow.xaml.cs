/*
 * Splash window that App shows at startup and closes once its update check finishes; it can be
 * dragged by its border, and Cancel closes it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ticket.WPF.View
{
	/// <summary>
	/// Interaction logic for LaunchWindow.xaml
	/// </summary>
	public partial class LaunchWindow : Window
	{
		public LaunchWindow()
		{
			InitializeComponent();
		}

		private void Border_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.ChangedButton == MouseButton.Left)
			{
				// DragMove must only be called while the left button is pressed, hence the check
				// above.
				DragMove();
			}
		}

		private void Cancel_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}
	}
}
