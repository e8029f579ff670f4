/*
 * Hands loading of a saved drawing element to a parser chosen by the XML element name, passing the
 * scale factor through unchanged.
 */
using System;
using System.Collections.Generic;
using LORVAREL.Core.Alice.DrawElements;
using System.Xml;

namespace LORVAREL.Core.Alice.DrawFactories
{
    /// <summary>
    /// Maps an SVG element name to the factory that parses it. Any other element name throws.
    /// </summary>
    public class FactoryManager
    {
        private Dictionary<string, IDrawFactory> factDic;

        public FactoryManager()
        {
            factDic = new Dictionary<string, IDrawFactory>();
            factDic.Add(key: "path", value: new StrokeFactory());
            factDic.Add(key: "line", value: new LineFactory());
            factDic.Add(key: "text", value: new TextFactory());
            factDic.Add(key: "image", value: new GraphicFactory());
            // The five keys are the element names that Stroke, Line, Text, Graphic and
            // VectorGraphic write when saved.
            factDic.Add(key: "g", value: new VectorGraphicFactory());
        }

        public IDrawElement FromXml(XmlNode xml, float norm)
        {
            // Lookup uses the node's qualified name, so a prefixed name such as "svg:path" does
            // not match.
            if (!factDic.ContainsKey(key: xml.Name))
                throw new NotImplementedException(message: "Can not produce a DrawElement from <" + xml.Name + ">");

            return factDic[key: xml.Name].FromXml(xml: xml, norm: norm);
        }
    }
}
