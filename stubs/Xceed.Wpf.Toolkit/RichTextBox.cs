// Stand-in for Xceed.Wpf.Toolkit.RichTextBox of the Extended.Wpf.Toolkit package (not served here).
// It maps the toolkit's XML namespace "http://schemas.xceed.com/wpf/xaml/toolkit" to this assembly
// and offers a RichTextBox built on WPF's own. Ticket.WPF's CustomRichtextBox only uses Document,
// Selection, TextChanged, SelectionChanged and PreviewKeyDown, which WPF's RichTextBox provides.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
[assembly: XmlnsPrefix("http://schemas.xceed.com/wpf/xaml/toolkit", "xctk")]

namespace Xceed.Wpf.Toolkit
{
	public class RichTextBox : System.Windows.Controls.RichTextBox
	{
	}
}
