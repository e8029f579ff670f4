/*
 * Graphic variant whose DataUri holds SVG markup rather than an image reference; it is saved as a
 * group element containing that markup, shifted to the scaled position.
 */
using System;
using System.Xml;

namespace LORVAREL.Core.Alice.DrawElements
{
    public class VectorGraphic : Graphic
    {
        /// <summary>
        /// This name contains a space, unlike the other element names.
        /// </summary>
        public override string Name { get => "Vector Graphic"; }

        public override IDrawElement CopyAndClear()
        {
            VectorGraphic copy = new VectorGraphic()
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

        public override void Save(XmlDocument doc, XmlElement parent, int index, float norm)
        {
            //<g id="Vector_Graphics_Test" transform="translate(53.375 0)">
            //    <path d="M 12.32,94.387 C 12.32,44.272 13.326,9.13 28.456,0 42.951-8.746 148.625,6.406 175,6.406 201.375,6.406 310,-11.875 322.5,8.75"

            if (DataUri == null)
            {
                // Without markup there is nothing to place in the group, so saving stops here.
                throw new NullReferenceException("Attempted to save to xml with null data uri string in vector graphic");
            }

            // Only Size.X and Size.Y are used, so width and height are not applied.
            string transform = "translate(" + (Size.X * norm).ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + (Size.Y * norm).ToString(System.Globalization.CultureInfo.InvariantCulture) + ")";

            XmlElement g = doc.CreateElement(qualifiedName: "g", namespaceURI: "http://www.w3.org/2000/svg");
            g.SetAttribute(name: "id", value: "group" + index);
            g.SetAttribute(name: "transform", value: transform);
            // InnerXml parses DataUri as an XML fragment and makes the result the group's
            // children; markup that is not well-formed throws at this point.
            g.InnerXml = DataUri;

            parent.AppendChild(newChild: g);
        }
    }
}
