using LORVAREL.Core.Alice.Materials;
using System.Xml;
using System.Globalization;

namespace LORVAREL.Core.Alice.DrawElements
{
    /// <summary>
    /// Text drawn at (X, Y). Subclasses change what is shown by overriding ToString.
    /// </summary>
    public class Text : IDrawElement
    {
        /// <summary>
        /// The name identifies this draw element type after saving and loading from an xml file. The name is case sensitive.
        /// </summary>
        public virtual string Name { get => "Text"; }
        public string Content { get; set; }
        public Font Font { get; set; }
        public float X { get; set; }
        public float Y { get; set; }

        public virtual void Draw(ICanvas canvas)
        {
            // Draws ToString() rather than Content, so subclasses can format the output.
            canvas.DrawText(x: X, y: Y, font: Font, text: this.ToString());
        }

        public virtual IDrawElement CopyAndClear()
        {
            Text copy = new Text()
            {
                Content = Content?.Clone() as string,
                Font = Font?.Clone() as Font,
                X = X,
                Y = Y
            };

            Content = "";
            Font = new Font();
            X = 0;
            Y = 0;

            return copy;
        }

        public virtual void Save(XmlDocument doc, XmlElement parent, int index, float norm)
        {
            //<text id="text1" style="fill: #b89d44; font: 2.43px;" x="27.611" y="-48.493">-1278 h</text>
            XmlElement text = doc.CreateElement(qualifiedName: "text", namespaceURI: "http://www.w3.org/2000/svg");
            text.SetAttribute(name: "id", value: $"text{index}");
            text.SetAttribute(name: "style", value: $"fill: {Font.Color.ToString("#")}; font: {(Font.TextSize * norm).ToString(provider: CultureInfo.InvariantCulture)}px;");
            text.SetAttribute(name: "x", value: (X * norm).ToString(provider: CultureInfo.InvariantCulture));
            text.SetAttribute(name: "y", value: (Y * norm).ToString(provider: CultureInfo.InvariantCulture));
            // InnerText escapes the text, so content containing '<' or '&' is stored as plain
            // text.
            text.InnerText = this.ToString();
            parent.AppendChild(newChild: text);
        }

        public override string ToString()
        {
            return Content;
        }
    }
}
