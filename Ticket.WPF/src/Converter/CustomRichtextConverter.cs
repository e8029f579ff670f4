/*
 * Converts the editor's xhtml into a WPF FlowDocument for display, and into mail HTML. Both paths
 * start the same way: empty input gives an empty result, and text that does not start with the
 * <xhtml> root is treated as plain lines. Otherwise the root's children are parsed, block elements
 * (p, ul, ol) are handled recursively, and inline nodes inside paragraphs are handled one by one.
 * LoadFromText builds Block and Inline objects through ToBlock and ToInline. ToHtml writes
 * matching tags into one StringBuilder through AppendBlock and AppendInline. The two paths read
 * the same elements and attributes, so a change to the format has to be made in both.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Xml.Linq;

namespace Ticket.WPF.Converter
{
    /// <summary>
    /// Reads the xhtml that CustomRichtextBox writes: &lt;xhtml&gt; holding &lt;p text-align='...'&gt;,
    /// &lt;ul&gt;/&lt;ol&gt; with &lt;li&gt; blocks, and in paragraphs &lt;run fontweight='bold'
    /// fontstyle='italic' text-decoration='underline'&gt;, &lt;br/&gt;, &lt;span&gt; and &lt;object&gt;.
    /// Text without the xhtml root is taken as plain text, one paragraph per line.
    /// </summary>
    public static class CustomRichtextConverter
    {
        /// <summary>
        /// Font of mails written in the editor, also used by the font size preview.
        /// </summary>
        public const string FontFamily = "Calibri, Arial, sans-serif";

        #region FlowDocument
        public static FlowDocument LoadFromText(string xhtml)
        {
            FlowDocument document = new FlowDocument();

            // Null, empty or whitespace-only input gives a document with no blocks, so callers
            // always get a document and never null.
            if (string.IsNullOrWhiteSpace(xhtml)) return document;

            if (!IsXhtml(xhtml))
            {
                // Dropping '\r' first means "a\r\nb" and "a\nb" both give two paragraphs, "a" and
                // "b". A trailing newline adds one empty paragraph at the end.
                foreach (string line in xhtml.Replace("\r", "").Split('\n'))
                {
                    document.Blocks.Add(new Paragraph(new Run(line)));
                }
                return document;
            }

            // Only the root's direct children become top-level blocks. Whitespace is kept so that
            // spaces inside run text survive parsing.
            foreach (XElement element in XElement.Parse(xhtml, LoadOptions.PreserveWhitespace).Elements())
            {
                Block? block = ToBlock(element);
                // Elements other than p, ul and ol give null and are dropped, together with their
                // content.
                if (block != null) document.Blocks.Add(block);
            }
            return document;
        }

        private static Block? ToBlock(XElement element)
        {
            Block block;
            switch (element.Name.LocalName)
            {
                case "p":
                    Paragraph paragraph = new Paragraph();
                    foreach (XNode node in element.Nodes())
                    {
                        Inline? inline = ToInline(node);
                        if (inline != null) paragraph.Inlines.Add(inline);
                    }
                    block = paragraph;
                    break;
                case "ul":
                case "ol":
                    // A ul gets disc markers and an ol gets decimal numbers. The two cases differ
                    // only in this marker.
                    List list = new List() { MarkerStyle = element.Name.LocalName == "ul" ? TextMarkerStyle.Disc : TextMarkerStyle.Decimal };
                    foreach (XElement li in element.Elements("li"))
                    {
                        ListItem item = new ListItem();
                        // Only child elements of an li are read, through ToBlock again, so lists
                        // can nest. Bare text placed directly inside an li is not shown.
                        foreach (XElement child in li.Elements())
                        {
                            Block? sub = ToBlock(child);
                            if (sub != null) item.Blocks.Add(sub);
                        }
                        list.ListItems.Add(item);
                    }
                    block = list;
                    break;
                default:
                    return null;
            }

            // The text-align attribute is read on lists as well as paragraphs. A missing or
            // unknown value falls back to Left, so "start" gives Left.
            block.TextAlignment = (string?)element.Attribute("text-align") switch
            {
                "right" => TextAlignment.Right,
                "center" => TextAlignment.Center,
                "justify" => TextAlignment.Justify,
                _ => TextAlignment.Left
            };
            return block;
        }

        private static Inline? ToInline(XNode node)
        {
            if (node is XText text)
            {
                // Whitespace-only text nodes are dropped, so indentation between tags adds no
                // Runs. This also drops a lone space, so "<run>a</run> <run>b</run>" shows as
                // "ab".
                return string.IsNullOrWhiteSpace(text.Value) ? null : new Run(text.Value);
            }
            if (node is not XElement element) return null;

            switch (element.Name.LocalName)
            {
                case "run":
                    // element.Value joins the text of all descendants, so markup nested in a run
                    // becomes plain text. Each attribute must match exactly: fontweight="Bold"
                    // leaves the run normal.
                    Run run = new Run(element.Value);
                    if ((string?)element.Attribute("fontweight") == "bold") run.FontWeight = FontWeights.Bold;
                    if ((string?)element.Attribute("fontstyle") == "italic") run.FontStyle = FontStyles.Italic;
                    if ((string?)element.Attribute("text-decoration") == "underline") run.TextDecorations = TextDecorations.Underline;
                    return run;
                case "br":
                    return new LineBreak();
                case "span":
                    Span span = new Span();
                    foreach (XNode child in element.Nodes())
                    {
                        Inline? inline = ToInline(child);
                        if (inline != null) span.Inlines.Add(inline);
                    }
                    return span;
                default:
                    // Any other inline element, such as object, is shown as the plain text of its
                    // contents.
                    return new Run(element.Value);
            }
        }
        #endregion

        #region HTML
        /// <summary>
        /// The HTML of the text's body, to be put into a mail or signature.
        /// </summary>
        public static string ToHtml(string xhtml)
        {
            StringBuilder html = new StringBuilder();

            // Empty or whitespace-only text gives an empty string rather than an empty paragraph.
            if (string.IsNullOrWhiteSpace(xhtml)) return string.Empty;

            if (!IsXhtml(xhtml))
            {
                foreach (string line in xhtml.Replace("\r", "").Split('\n'))
                {
                    // Each line is HTML-encoded, so "a<b" becomes "<p>a&lt;b</p>".
                    html.Append("<p>").Append(WebUtility.HtmlEncode(line)).Append("</p>");
                }
                return html.ToString();
            }

            foreach (XElement element in XElement.Parse(xhtml, LoadOptions.PreserveWhitespace).Elements())
            {
                AppendBlock(html, element);
            }
            return html.ToString();
        }

        /// <summary>
        /// A whole mail: the text in the given font size (pt), followed by the signature HTML.
        /// </summary>
        public static string ToHtml(string xhtml, int fontSize, string signatureHtml)
        {
            // For example, fontSize 11 gives "font-size: 11pt;" on the body. The signature HTML is
            // placed after the converted text exactly as given, with no encoding.
            return $"<html><head><meta charset=\"utf-8\"></head><body style=\"font-family: {FontFamily}; font-size: {fontSize}pt;\">{ToHtml(xhtml)}{signatureHtml}</body></html>";
        }

        private static void AppendBlock(StringBuilder html, XElement element)
        {
            string tag = element.Name.LocalName;
            // Matches ToBlock: only p, ul and ol are written, and anything else is skipped along
            // with its content.
            if (tag != "p" && tag != "ul" && tag != "ol") return;

            string? alignment = (string?)element.Attribute("text-align");
            html.Append('<').Append(tag);
            // Unlike LoadFromText, the attribute value is copied as it is, and a value of "left"
            // is written too. An element without the attribute gets no style.
            if (alignment != null) html.Append($" style=\"text-align: {alignment};\"");
            html.Append('>');

            if (tag == "p")
            {
                foreach (XNode node in element.Nodes()) AppendInline(html, node);
            }
            else
            {
                foreach (XElement li in element.Elements("li"))
                {
                    html.Append("<li>");
                    // List items are written through AppendBlock again, so nested lists and
                    // paragraphs inside an li come out nested in the HTML.
                    foreach (XElement child in li.Elements()) AppendBlock(html, child);
                    html.Append("</li>");
                }
            }
            html.Append("</").Append(tag).Append('>');
        }

        private static void AppendInline(StringBuilder html, XNode node)
        {
            if (node is XText text)
            {
                if (!string.IsNullOrWhiteSpace(text.Value)) html.Append(WebUtility.HtmlEncode(text.Value));
                return;
            }
            if (node is not XElement element) return;

            switch (element.Name.LocalName)
            {
                case "run":
                    // The order b, i, u fixes the opening order. For a bold, underlined run, tags
                    // is ["b", "u"].
                    string[] tags = new[] { ("fontweight", "bold", "b"), ("fontstyle", "italic", "i"), ("text-decoration", "underline", "u") }
                        .Where(x => (string?)element.Attribute(x.Item1) == x.Item2)
                        .Select(x => x.Item3)
                        .ToArray();
                    foreach (string t in tags) html.Append('<').Append(t).Append('>');
                    html.Append(WebUtility.HtmlEncode(element.Value));
                    // Closing in reverse keeps the tags properly nested. The example above gives
                    // <b><u>text</u></b>.
                    foreach (string t in Enumerable.Reverse(tags)) html.Append("</").Append(t).Append('>');
                    break;
                case "br":
                    html.Append("<br>");
                    break;
                case "span":
                    html.Append("<span>");
                    foreach (XNode child in element.Nodes()) AppendInline(html, child);
                    html.Append("</span>");
                    break;
                default:
                    // Any other inline element, such as object, writes only its encoded text.
                    html.Append(WebUtility.HtmlEncode(element.Value));
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Leading whitespace is ignored, but the root must be exactly "&lt;xhtml&gt;". A root with
        /// attributes, like &lt;xhtml lang='x'&gt;, goes the plain-text way.
        /// </summary>
        private static bool IsXhtml(string text) => text.TrimStart().StartsWith("<xhtml>");
    }
}
