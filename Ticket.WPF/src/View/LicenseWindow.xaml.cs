using System.Windows;
using System.Windows.Controls;

namespace Ticket.WPF.View
{
	/// <summary>
	/// Interaction logic for LicenseWindow.xaml
	/// </summary>
	public partial class LicenseWindow : Window
	{
		/// <summary>
		/// Only loads its XAML; the window holds no logic of its own.
		/// </summary>
		public LicenseWindow()
		{
			InitializeComponent();
		}
	}
}
