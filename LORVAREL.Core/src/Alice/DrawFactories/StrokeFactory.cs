/*
 * Rebuilds a Stroke from a saved SVG path element: the style attribute gives the paint and the d
 * attribute the points, both divided by the scale factor that saving multiplied them by. Only a d
 * value starting with M is read, as comma-separated pairs.
 */
using System;
using System.Collections.Generic;
using LORVAREL.Core.Alice.DrawElements;
using LORVAREL.Core.Alice.Materials;
using System.Xml;
using System.Text.RegularExpressions;
using System.Globalization;

namespace LORVAREL.Core.Alice.DrawFactories
{
    public class StrokeFactory : IDrawFactory
    {
        public IDrawElement FromXml(XmlNode xml, float norm)
        {
            if (xml.Name != "path")
                throw new ArgumentException(message: "Stroke factory does not work with <" + xml.Name + ">");

            // "path" in xml
            Paint paint = GetPaint(xml: xml, norm: norm);
            //<M 0,-54.336991 M 0,-54.336991>
            // M... means "Move To" that means a straight line to the given coordinate
            List<Tuple<float, float>> coordinates = ParseCoordinates(xml: xml, norm: norm);

            return new Stroke(paint: paint, values: coordinates);
        }

        private List<Tuple<float, float>> ParseCoordinates(XmlNode xml, float norm)
        {
            string data = xml.Attributes[name: "d"].Value;
            // Only the first character decides the format, so a lower-case "m" or a leading space
            // throws, and an empty d throws on indexing.
            char command = data[0];

            if (command == 'M')
            {
                return ParseCoordinates_M(data: data, norm: norm);
            }
            else
            {
                throw new Exception();
            }
        }

        private List<Tuple<float, float>> ParseCoordinates_M(string data, float norm)
        {
            data = data.Substring(1).Trim();

            // Each match is an x,y pair with an optional minus sign and decimal part, so "M 10,20
            // -5.5,3" yields (10,20) and (-5.5,3); exponent notation is not part of the pattern.
            Regex regex = new Regex(pattern: @"(?<x>-?\d+(\.\d+)?),\s*(?<y>-?\d+(\.\d+)?)");
            MatchCollection match = regex.Matches(input: data);

            List<Tuple<float, float>> coordinates = new List<Tuple<float, float>>();

            foreach (Match m in match)
            {
                if (m.Success)
                {
                    float x = float.Parse(s: m.Groups[groupname: "x"].Value, provider: System.Globalization.CultureInfo.InvariantCulture);
                    float y = float.Parse(s: m.Groups[groupname: "y"].Value, provider: System.Globalization.CultureInfo.InvariantCulture);
                    // Dividing by norm reverses the scaling in Stroke.Save; with norm 2, "20,8"
                    // becomes (10,4).
                    coordinates.Add(item: Tuple.Create(item1: x / norm, item2: y / norm));
                }
            }

            return coordinates;
        }

        //style="fill:none;stroke:#b89d44;stroke-width:1.32292px;stroke-linecap:butt;stroke-linejoin:miter;stroke-opacity:1" <-- my "path"
        internal static Paint GetPaint(XmlNode xml, float norm)
        {
            float strokeWidth = 0f;
            float opacity = 0f;
            string strokeColor = null;
            List<Tuple<float, float>> coordinates = new List<Tuple<float, float>>();

            XmlAttribute attribute = xml.Attributes[name: "style"];

            #region get: Stroke width(strokeWidth), stroke opacity(opacity), stroke color(strokeColor)
            string styleValue = attribute.Value;
            string[] split = styleValue.Split(';');
            foreach (string s in split)
            {
                // Every entry needs a colon; an entry without one, such as the empty piece after a
                // trailing semicolon, makes n[1] throw.
                string[] n = s.Split(':');
                string name = n[0];
                string value = n[1];
                // Names match exactly, so an entry with a space after the semicolon goes unread,
                // and names such as fill are ignored.
                switch (name)
                {
                    case "stroke":
                        strokeColor = value;
                        break;
                    case "stroke-width":
                        // A trailing "px" is cut off, so "1.5px" parses as 1.5.
                        if (value.Contains(value: "px"))
                            value = value.Remove(startIndex: value.Length - 2, count: 2);

                        strokeWidth = float.Parse(s: value, provider: System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case "stroke-opacity":
                        opacity = float.Parse(s: value, provider: System.Globalization.CultureInfo.InvariantCulture);
                        break;
                }
            }

            // Without a stroke entry, strokeColor stays null and this call fails; without
            // stroke-opacity, opacity stays 0 and the color is fully transparent.
            Color strokeC = Color.FromHexString(value: strokeColor);
            strokeC.Opacity = opacity;

            // Width is divided by norm like the points, so 1.32px at norm 2 becomes 0.66.
            Paint paint = new Paint()
            {
                AntiAlias = true,
                StrokeWidth = (strokeWidth / norm),
                Color = strokeC,
            };
            #endregion

            return paint;
        }
    }
}
