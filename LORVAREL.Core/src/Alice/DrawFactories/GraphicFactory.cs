using System.Xml;
using LORVAREL.Core.Alice.DrawElements;

namespace LORVAREL.Core.Alice.DrawFactories
{
    /// <summary>
    /// Rebuilds a Graphic from an "image" element written by Graphic.Save. Only DataUri is read;
    /// turning it into the platform's image Data is left to the program that draws it.
    /// </summary>
    public class GraphicFactory : IDrawFactory
    {
        public IDrawElement FromXml(XmlNode xml, float norm)
        {
            return new Graphic()
            {
                Size = new System.Drawing.Rectangle(
                    x: (int)LineFactory.Read(xml, "x", norm),
                    y: (int)LineFactory.Read(xml, "y", norm),
                    width: (int)LineFactory.Read(xml, "width", norm),
                    height: (int)LineFactory.Read(xml, "height", norm)),
                DataUri = ((XmlElement)xml).GetAttribute(localName: "href", namespaceURI: "http://www.w3.org/1999/xlink")
            };
        }
    }
}
