/*
 * Exposes two colours, ColorEdge and ColorMoving, as dependency properties so XAML and callers can
 * set them per instance; otherwise the defaults registered in their metadata apply. The class has
 * no other logic.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Ticket.WPF.Controls
{
	/// <summary>
	/// Interaction logic for LoadingPlaceholder.xaml
	/// </summary>
	public partial class LoadingPlaceholder : UserControl
	{
		public Color ColorEdge
		{
			get { return (Color)GetValue( ColorEdgeProperty ); }
			set { SetValue( ColorEdgeProperty, value ); }
		}
		/// <summary>
		/// The default applies to any instance whose ColorEdge is never set.
		/// </summary>
		public static readonly DependencyProperty ColorEdgeProperty = DependencyProperty.Register( "ColorEdge", typeof( Color ), typeof( LoadingPlaceholder ), new PropertyMetadata( Color.FromRgb( 0xF3, 0xF3, 0xF3 ) ) );

		public Color ColorMoving
		{
			get { return (Color)GetValue( ColorMovingProperty ); }
			set { SetValue( ColorMovingProperty, value ); }
		}
		public static readonly DependencyProperty ColorMovingProperty = DependencyProperty.Register( "ColorMoving", typeof( Color ), typeof( LoadingPlaceholder ), new PropertyMetadata( Color.FromRgb( 0xDD, 0xDD, 0xDD ) ) );

		public LoadingPlaceholder()
		{
			InitializeComponent();
		}
	}
}
