/*
 * Code-behind for the release notes view; its constructor only builds the layout defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ticket.WPF.Controls
{
    /// <summary>
    /// Interaktionslogik für ReleaseNotes.xaml
    /// </summary>
    public partial class ReleaseNotes : UserControl
    {
        public ReleaseNotes()
        {
            InitializeComponent();
        }
    }
}
