using System;
using LORVAREL.Core.Alice.Materials;
using System.Xml;

namespace LORVAREL.Core.Alice.DrawElements
{
    /// <summary>
    /// A raster image placed in the rectangle Size. Data is drawn, and DataUri is what is written
    /// to SVG.
    /// </summary>
    public class Graphic : IDrawElement
    {
        /// <summary>
        /// Used to identify this draw element type after saving it to an xml file. The name is case sensitive.
        /// </summary>
        public virtual string Name { get => "Graphic"; }

        /// <summary>
        /// Name "Size" describes the element as well as it can.
        /// Points the element can be drawn. X and Y-Values represent the upper left corner.
        /// </summary>
        public System.Drawing.Rectangle Size = new System.Drawing.Rectangle();

        /// <summary>
        /// Contains the data of the image. Data type depends on underlying program:
        /// If it is LORVAREL.Gui: System.Windows.Media.ImageSource.
        /// </summary>

        public object Data { get; set; }

        /// <summary>
        /// Use this Uri-string to reference this image in the xml file. Is filled during saving and used for loading.
        /// </summary>
        public string DataUri { get; set; }

        /// <summary>
        /// Moves the contents into a new element and resets this one. Data is handed over by
        /// reference, not copied.
        /// </summary>
        public virtual IDrawElement CopyAndClear()
        {
            Graphic copy = new Graphic()
            {
                Size = Size,
                Data = Data,
                DataUri = DataUri
            };

            Size = new System.Drawing.Rectangle();
            Data = null;
            DataUri = null;

            return copy;
        }

        public void Draw(ICanvas canvas)
        {
            // Without image data, nothing is drawn and no exception is thrown.
            if (Data != null)
            {
                canvas.DrawImage(size: Size, img: Data);
            }
        }

        /// <summary>
        /// DataUri must be set before saving, or this throws.
        /// </summary>
        public virtual void Save(XmlDocument doc, XmlElement parent, int index, float norm)
        {
            //<image id="Test" x="-12.323" y="-12.23" width="120" height="361" xlink:href="data:image/png;base64,iVBO..."/>
            if (DataUri == null)
            {
                throw new NullReferenceException("Attempted to save to xml with null data uri string in graphic");
            }

            XmlElement image = doc.CreateElement(qualifiedName: "image", namespaceURI: "http://www.w3.org/2000/svg");

            image.SetAttribute(name: "id", value: "graphic" + index);
            image.SetAttribute(name: "x", value: (Size.X * norm).ToString(System.Globalization.CultureInfo.InvariantCulture));
            image.SetAttribute(name: "y", value: (Size.Y * norm).ToString(System.Globalization.CultureInfo.InvariantCulture));
            image.SetAttribute(name: "width", value: (Size.Width * norm).ToString(System.Globalization.CultureInfo.InvariantCulture));
            image.SetAttribute(name: "height", value: (Size.Height * norm).ToString(System.Globalization.CultureInfo.InvariantCulture));
            // The link goes in the xlink namespace so SVG viewers resolve the image reference.
            image.SetAttribute(localName: "href", namespaceURI: "http://www.w3.org/1999/xlink", value: DataUri);

            parent.AppendChild(newChild: image);
        }
    }
}
