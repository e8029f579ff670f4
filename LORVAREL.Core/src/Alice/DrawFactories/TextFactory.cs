using System.Globalization;
using System.Xml;
using LORVAREL.Core.Alice.DrawElements;
using LORVAREL.Core.Alice.Materials;

namespace LORVAREL.Core.Alice.DrawFactories
{
    /// <summary>
    /// Rebuilds a Text from a "text" element written by Text.Save. Length labels come back as
    /// plain Text showing the label they were saved with.
    /// </summary>
    public class TextFactory : IDrawFactory
    {
        public IDrawElement FromXml(XmlNode xml, float norm)
        {
            //style="fill: #b89d44; font: 2.43px;"
            Font font = new Font();
            foreach (string s in xml.Attributes[name: "style"].Value.Split(';'))
            {
                string[] n = s.Split(':');
                if (n.Length < 2)
                    continue;
                string value = n[1].Trim();
                switch (n[0].Trim())
                {
                    case "fill":
                        font.Color = Color.FromHexString(value: value);
                        break;
                    case "font":
                        font.TextSize = float.Parse(s: value.Replace("px", ""), provider: CultureInfo.InvariantCulture) / norm;
                        break;
                }
            }

            return new Text()
            {
                Content = xml.InnerText,
                Font = font,
                X = LineFactory.Read(xml, "x", norm),
                Y = LineFactory.Read(xml, "y", norm)
            };
        }
    }
}
