/*
 * Rebuilds a Line from its XML element: each coordinate attribute is parsed with the invariant
 * culture and divided by norm, and the stroke paint comes from StrokeFactory. The other factories
 * use Read for their positions and sizes too.
 */
using System.Globalization;
using System.Xml;
using LORVAREL.Core.Alice.DrawElements;

namespace LORVAREL.Core.Alice.DrawFactories
{
    /// <summary>
    /// Rebuilds a Line from a "line" element written by Line.Save.
    /// </summary>
    public class LineFactory : IDrawFactory
    {
        public IDrawElement FromXml(XmlNode xml, float norm)
        {
            return new Line(paint: StrokeFactory.GetPaint(xml: xml, norm: norm))
            {
                X1 = Read(xml, "x1", norm),
                Y1 = Read(xml, "y1", norm),
                X2 = Read(xml, "x2", norm),
                Y2 = Read(xml, "y2", norm)
            };
        }

        internal static float Read(XmlNode xml, string name, float norm)
        {
            // With norm 2, an attribute "10.5" gives 5.25. A missing attribute makes the indexer
            // return null, so Value throws.
            return float.Parse(s: xml.Attributes[name: name].Value, provider: CultureInfo.InvariantCulture) / norm;
        }
    }
}
