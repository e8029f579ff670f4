using System.Globalization;
using System.Xml;
using LORVAREL.Core.Alice.DrawElements;

namespace LORVAREL.Core.Alice.DrawFactories
{
    /// <summary>
    /// Rebuilds a VectorGraphic from a "g" element written by VectorGraphic.Save: the translation
    /// gives the position and the inner markup becomes DataUri again.
    /// </summary>
    public class VectorGraphicFactory : IDrawFactory
    {
        public IDrawElement FromXml(XmlNode xml, float norm)
        {
            //transform="translate(53.375,0)"
            string[] t = xml.Attributes[name: "transform"].Value.Replace("translate(", "").TrimEnd(')').Split(',', ' ');
            return new VectorGraphic()
            {
                Size = new System.Drawing.Rectangle(
                    x: (int)(float.Parse(s: t[0], provider: CultureInfo.InvariantCulture) / norm),
                    y: (int)(float.Parse(s: t[1], provider: CultureInfo.InvariantCulture) / norm),
                    width: 0, height: 0),
                DataUri = xml.InnerXml
            };
        }
    }
}
