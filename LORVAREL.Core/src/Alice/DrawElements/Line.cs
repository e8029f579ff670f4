using System;
using LORVAREL.Core.Alice.Materials;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace LORVAREL.Core.Alice.DrawElements
{
    /// <summary>
    /// A straight segment from (X1,Y1) to (X2,Y2). Paint is required.
    /// </summary>
    public class Line : IDrawElement
    {
        /// <summary>
        /// The name identifies this draw element type after saving and loading from an xml file. The name is case sensitive.
        /// </summary>
        public string Name { get => "Line"; }
        public Paint Paint
        {
            get;
            set;
        }

        /// <summary>
        /// X-Value of the first point of this line.
        /// </summary>
        public float X1 { get; set; }
        /// <summary>
        /// Y-Value of the first point of this line.
        /// </summary>
        public float Y1 { get; set; }
        /// <summary>
        /// X-Value of the second point of this line.
        /// </summary>
        public float X2 { get; set; }
        /// <summary>
        /// Y-Value of the second point of this line
        /// </summary>
        public float Y2 { get; set; }

        public Line(Paint paint)
        {
            // The text passed as the parameter name is a message, not a parameter name.
            Paint = paint ?? throw new ArgumentNullException(paramName: "Paint cannot be null when creating stroke!");
            X1 = 0;
            Y1 = 0;
            X2 = 0;
            Y2 = 0;
        }

        public void Draw(ICanvas canvas)
        {
            canvas.DrawLine(x1: X1, y1: Y1, x2: X2, y2: Y2, paint: Paint);
        }

        /// <summary>
        /// The copy gets its own cloned Paint. This element keeps its Paint but its coordinates are
        /// reset to 0.
        /// </summary>
        public IDrawElement CopyAndClear()
        {
            Line copy = new Line(paint: Paint.Clone() as Paint)
            {
                X1 = X1,
                Y1 = Y1,
                X2 = X2,
                Y2 = Y2
            };

            X1 = 0;
            Y1 = 0;
            X2 = 0;
            Y2 = 0;

            return copy;
        }

        /// <summary>
        /// Saved as a "line" element, which LineFactory reads back.
        /// </summary>
        public void Save(XmlDocument doc, XmlElement parent, int index, float norm)
        {
            XmlElement line = doc.CreateElement(qualifiedName: "line", namespaceURI: "http://www.w3.org/2000/svg");
            line.SetAttribute(name: "id", value: $"line{index}");
            // The colour is written without alpha, and alpha goes into stroke-opacity instead.
            line.SetAttribute(name: "style", value: "fill:none" +
                                                $";stroke:{(Paint.Color).ToString("#")}" +
                                                $";stroke-width:{(Paint.StrokeWidth * norm).ToString(provider: CultureInfo.InvariantCulture)}px" +
                                                ";stroke-linecap:round" +
                                                ";stroke-linejoin:miter" +
                                                $";stroke-opacity:{Paint.Color.Opacity.ToString(provider: CultureInfo.InvariantCulture)}");
            // The invariant culture keeps '.' as the decimal separator whatever the locale.
            line.SetAttribute(name: "x1", value: (X1 * norm).ToString(provider: CultureInfo.InvariantCulture));
            line.SetAttribute(name: "y1", value: (Y1 * norm).ToString(provider: CultureInfo.InvariantCulture));
            line.SetAttribute(name: "x2", value: (X2 * norm).ToString(provider: CultureInfo.InvariantCulture));
            line.SetAttribute(name: "y2", value: (Y2 * norm).ToString(provider: CultureInfo.InvariantCulture));
            parent.AppendChild(newChild: line);
        }
    }
}
