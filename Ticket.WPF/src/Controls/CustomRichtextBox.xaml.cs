/*
 * Wraps a RichTextBox (RTB) in a user control and keeps a string Text dependency property in
 * two-way sync with its FlowDocument. When Text is set from outside, the string is loaded through
 * CustomRichtextConverter.LoadFromText. When the user edits, the document is serialized into an
 * xhtml-wrapped markup string of p, ul/ol, li, run and br elements and written back to Text. The
 * myChange flag stops each direction from triggering the other. Selection changes also refresh the
 * bold, italic, underline, alignment and list toggle buttons, and PreviewKeyDown is re-raised as
 * CustomPreviewKeyDown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.CodeDom.Compiler;
using System.Security;
using System.Threading.Tasks;
using Ticket.WPF.Converter;

namespace Ticket.WPF.Controls
{
    /// <summary>
    /// Interactionslogic for CustomRichTextBox.xaml
    /// </summary>
    public partial class CustomRichtextBox : UserControl
    {
        // CustomPreviewKeyDown EventHandler
        public event EventHandler<KeyEventArgs>? CustomPreviewKeyDown;
        private void RTB_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Subscribers receive the same KeyEventArgs instance with this control as the sender,
            // so setting e.Handled in a subscriber also affects the RichTextBox's own routing of
            // the key.
            CustomPreviewKeyDown?.Invoke(this, e);
        }

        // Formatbar visibality
        public static readonly DependencyProperty FormatbarVisibilityProperty =
        DependencyProperty.Register("FormatbarVisibility", typeof(System.Windows.Visibility),
            typeof(CustomRichtextBox),
            new PropertyMetadata(System.Windows.Visibility.Visible));

        // Property for the Formatbar visiblity
        public Visibility FormatbarVisibility
        {
            get { return (Visibility)GetValue(FormatbarVisibilityProperty); }
            set { SetValue(FormatbarVisibilityProperty, value); }
        }

        #region "Syncronierung zwischen dem Text der in XAML übergeben wird und de Text in der RichtTextbox"

        // DependencyProperty
        public static readonly DependencyProperty TextProperty =
        DependencyProperty.Register("Text", typeof(string), typeof(CustomRichtextBox),
            new PropertyMetadata(string.Empty, OnTextChanged));

        // Property für DEN Text
        public string Text {
            get { return (string)GetValue(TextProperty); }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        // güft ob Änderungen in der RichtTextbox vorgenommen wurden oder übergeben
        private bool myChange = false;
        /// <summary>
        /// True while the toggle buttons are being refreshed or a delayed alignment read is
        /// pending; while it is set, RTB_AlignChecked returns at once.
        /// </summary>
        private bool myAlignChecked = false;

        // wenn sich Änderungen ergeben
        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CustomRichtextBox richTextBox)
            {
                // myChange is true only while RTB_TextChanged is writing the serialized document
                // back into Text; reloading the document in that case would replace the content
                // the user is editing.
                if (!richTextBox.myChange)
                {
                    // Übergebenen Text in die RichtTextbox laden
                    richTextBox.RTB.Document = CustomRichtextConverter.LoadFromText(richTextBox.Text);
                }
            }
        }

        // wenn sich der Text in der RickTextBox ändert
        private void RTB_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (!myChange)
            {
                try
                {
                    // Set before assigning Text so that OnTextChanged skips reloading; the finally
                    // block clears it even if serialization throws.
                    myChange = true;
                    // Text an String weitergeben
                    this.Text = GetXhtmlTextFromDocument(RTB.Document);
                }
                finally
                {
                    myChange = false;
                }
            }
        }
        #endregion

        // Constructor
        public CustomRichtextBox()
        { InitializeComponent(); }

        #region "FormatBar"
        // Enthält ausgewählte Toolbars
        private void RTB_SelectionChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // Blocks RTB_AlignChecked while the alignment buttons' IsChecked values are set
                // here.
                myAlignChecked = true;
                UpdateButton(ToggleBold, TextElement.FontWeightProperty, FontWeights.Bold);
                UpdateButton(ToggleItalic, TextElement.FontStyleProperty, FontStyles.Italic);
                UpdateButton(ToggleUnderline, Inline.TextDecorationsProperty, TextDecorations.Underline);
                UpdateButton(ToggleAlignLeft, Block.TextAlignmentProperty, TextAlignment.Left);
                UpdateButton(ToggleAlignCenter, Block.TextAlignmentProperty, TextAlignment.Center);
                UpdateButton(ToggleAlignRight, Block.TextAlignmentProperty, TextAlignment.Right);

                UpdateSelectionListType();
            }
            finally
            {
                myAlignChecked = false;
            }
        }

        // durch Verzögerung auch Text alignment aktiv
        private async void RTB_AlignChecked(object sender, RoutedEventArgs e)
        {
            // Also drops repeated calls that arrive during the 50 ms wait, because the flag stays
            // set until the finally block runs.
            if (!myAlignChecked)
            {
                try
                {
                    myAlignChecked = true;

                    // Kurze Verzögerung, bis `TextAlignment` korrekt ausgelesen wird.
                    await Task.Delay(50);
                    UpdateButton(ToggleAlignLeft, Block.TextAlignmentProperty, TextAlignment.Left);
                    UpdateButton(ToggleAlignCenter, Block.TextAlignmentProperty, TextAlignment.Center);
                    UpdateButton(ToggleAlignRight, Block.TextAlignmentProperty, TextAlignment.Right);
                }
                finally
                {
                    myAlignChecked = false;
                }
            }
        }

        // toggle status
        private void UpdateButton(ToggleButton button, DependencyProperty formattingProperty, object expectedValue)
        {
            object value = RTB.Selection.GetPropertyValue(formattingProperty);
            // For a mixed selection, GetPropertyValue returns UnsetValue, so the button is
            // unchecked. For example, a selection that is half bold leaves ToggleBold off.
            button.IsChecked = (value != DependencyProperty.UnsetValue && value != null && value.Equals(expectedValue));
        }

        // nummerierung
        private void UpdateSelectionListType()
        {
            Paragraph? startParagraph = RTB.Selection.Start.Paragraph;
            Paragraph? endParagraph = RTB.Selection.End.Paragraph;

            // Shows a list state only when both ends of the selection sit in paragraphs that are
            // direct children of ListItems in the same List; a selection crossing two lists, or
            // reaching outside one, clears both buttons.
            if (startParagraph != null && endParagraph != null &&
                startParagraph.Parent is ListItem startListItem &&
                endParagraph.Parent is ListItem endListItem &&
                startListItem.List == endListItem.List)
            {
                TextMarkerStyle markerStyle = startListItem.List?.MarkerStyle ?? TextMarkerStyle.None;
                // Only Disc and Decimal light a button; other marker styles such as Square or
                // LowerRoman leave both buttons unchecked.
                ToggleBullets.IsChecked = markerStyle == TextMarkerStyle.Disc;
                ToggleNumbering.IsChecked = markerStyle == TextMarkerStyle.Decimal;
            }
            else
            {
                ToggleBullets.IsChecked = false;
                ToggleNumbering.IsChecked = false;
            }
        }

        #endregion

        #region Normaler Text in XHTML umwandeln
        // Umwandlung des Normalen Textes auf XHTML
        private static string GetXhtmlTextFromDocument(FlowDocument doc, bool prettyPrint = false)
        {
            string xhtmlText = string.Empty;

            foreach (Block block in doc.Blocks)
            {
                xhtmlText += ProcessBlock(block, prettyPrint);
            }

            // An all-whitespace or empty result becomes string.Empty, so a document whose
            // paragraphs have no visible runs sets Text to "". With prettyPrint false (the only
            // way RTB_TextChanged calls it), the body sits on its own line between the xhtml tags.
            return string.IsNullOrWhiteSpace(xhtmlText) ? string.Empty : (prettyPrint ? $"<xhtml>{xhtmlText}</xhtml>" : $"<xhtml>\n{xhtmlText}\n</xhtml>");
        }

        // processblock	
        private static string ProcessBlock(Block block, bool prettyPrint)
        {
            List<string> attributes = new List<string>();

            // Left alignment is treated as the default and writes no attribute. For example, a
            // centered block gets text-align='center'.
            if (block.TextAlignment != TextAlignment.Left)
            {
                string alignment = block.TextAlignment switch
                {
                    TextAlignment.Right => "right",
                    TextAlignment.Center => "center",
                    TextAlignment.Justify => "justify",
                    _ => "left"
                };
                attributes.Add($"text-align='{alignment}'");
            }

            string result = string.Empty;

            // for Paragraphs
            if (block is Paragraph paragraph)
            {
                string attributeString = attributes.Count > 0 ? " " + string.Join(" ", attributes) : "";

                result += $"<p{attributeString}>";

                if (prettyPrint) result += "\n";

                bool hasContent = false;
                foreach (Inline inline in paragraph.Inlines)
                {
                    string inlineText = GetText(inline);
                    if (!string.IsNullOrWhiteSpace(inlineText))
                    {
                        hasContent = true;
                        result += inlineText;
                    }
                }

                // A paragraph whose inlines are all empty or whitespace-only runs is dropped
                // entirely, including its opening tag. A LineBreak or Span counts as content
                // because GetText returns a non-empty tag for it.
                if (!hasContent)
                    return string.Empty;

                
                if (prettyPrint) result += "\n";
                result += "</p>";
            }
            // Lists
            else if (block is List list && list.ListItems.Count > 0)
            {
                string attributeString = attributes.Count > 0 ? " " + string.Join(" ", attributes) : "";

                // TextMarkerStyle orders None, Disc, Circle, Square and Box before the roman,
                // latin and Decimal styles, so the first five become ul and the rest become ol.
                bool isUl = list.MarkerStyle <= TextMarkerStyle.Box;
                result += $"{(isUl ? $"<ul{attributeString}>" : $"<ol{attributeString}>")}";
                if (prettyPrint) result += "\n";

                foreach (ListItem listItem in list.ListItems)
                {
                    result += "<li>";
                    if (prettyPrint) result += "\n";

                    foreach (var subBlock in listItem.Blocks)
                    {
                        // Recurses, so nested lists and paragraphs inside a list item are
                        // serialized in the same format. An item whose paragraphs are all empty
                        // yields an empty li element.
                        result += ProcessBlock(subBlock, prettyPrint);
                    }

                    if (prettyPrint) result += "\n";
                    result += "</li>";
                }

                if (prettyPrint) result += "\n";
                result += $"{(isUl ? "</ul>" : "</ol>")}";
            }

            return result;
        }

        // Text of Inline Elements 
        private static string GetText(Inline inline)
        {
            // A Span (and so Bold, Italic, Underline or Hyperlink elements) is written as a plain
            // span tag with no attributes, holding its children's serialized text.
            if (inline is Span span)
             { return $"<span>{string.Join("", span.Inlines.Select(GetText))}</span>"; }

            if (inline is Run run)
            {
                // Whitespace-only runs are skipped, so a run holding just a space between two
                // differently formatted runs is not written.
                if (string.IsNullOrWhiteSpace(run.Text))
                    return string.Empty;

                List<string> attributes = new List<string>();

                if (run.FontWeight == FontWeights.Bold)
                {
                    attributes.Add("fontweight='bold'");
                }

                if (run.FontStyle == FontStyles.Italic)
                {
                    attributes.Add("fontstyle='italic'");
                }

                // Matches on decoration location, so any underline decoration counts no matter
                // which pen it uses.
                if (run.TextDecorations.Any(x => x.Location == TextDecorationLocation.Underline))
                {
                    attributes.Add("text-decoration='underline'");
                }

                string attributeString = attributes.Count > 0 ? " " + string.Join(" ", attributes) : "";

                // SecurityElement.Escape replaces the characters <, >, &, quote and apostrophe
                // with entities, so run text cannot break the markup.
                return $"<run{attributeString}>{SecurityElement.Escape(run.Text)}</run>"; 
            }
            else if (inline is LineBreak) { return "<br/>"; }

            // else
            return $"<object>{SecurityElement.Escape(inline.ToString())}</object>";
        }
        #endregion
    }
}   
