using System;
using System.Collections.Generic;
using LORVAREL.Core.Alice.Materials;
using System.Xml;
using System.Text;
using System.Globalization;

namespace LORVAREL.Core.Alice.DrawElements
{
    /// <summary>
    /// A polyline through coord, with integer bounds grown as points are added.
    /// </summary>
    public class Stroke : IDrawElement
    {
        #region fields
        /// <summary>
        /// Stores the list of points this stroke uses to be drawn. Is filled with given values in constructor. Within this method the bounds (fields) are set.
        /// </summary>
        protected readonly List<Tuple<float, float>> coord;

        /// <summary>
        /// Bound
        /// </summary>
        private int left;
        private int top;
        private int right;
        private int bottom;
        #endregion

        #region accessors
        /// <summary>
        /// The name identifies this draw element type after saving and loading from an xml file. The name is case sensitive.
        /// </summary>
        public string Name { get => "Stroke"; }

        /// <summary>
        /// Bounds includes every defined point given from values and AddStart/AddEnd/AddAtIndex-methodes. 
        /// As a result BoundX & Y might not represent where the stroke has to be drawn. They have to defined manualy.
        /// </summary>
        public System.Drawing.Rectangle Bounds { get => new System.Drawing.Rectangle(x: left, y: top, width: right - left, height: bottom - top); }

        /// <summary>
        /// Number of points the stroke has.
        /// </summary>
        public int Count { get => coord.Count; }

        public Paint Paint
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Constructs a stroke object. If You want to add coordinates laiter (fe. with AddEnd) just drop the "values".
        /// </summary>
        /// <param name="paint">The paint to use to draw a stroke. Null is not valid.</param>
        /// <param name="values">(Optional) A list with coordinates. No duplicates will be checked in here and results may vary. Some repeated points may be ignored, others not.</param>
        public Stroke(Paint paint, IEnumerable<Tuple<float, float>> values = null)
        {
            Paint = paint ?? throw new ArgumentNullException(paramName: $"Paint cannot be null when creating stroke!");

            coord = new List<Tuple<float, float>>();
            if (values != null)
            {
                // The values are enumerated twice, so a one-shot sequence would leave the bounds
                // unset.
                coord.AddRange(collection: values);
                foreach (Tuple<float, float> t in values)
                {
                    IncreaseBounds(x: t.Item1, y: t.Item2);
                }
            }
        }

        /// <summary>
        /// Draws this stroke depending on the amount of given coordinates.
        /// 0 coordinates will throw an exception.
        /// 1 coordinate will result in a single point (don't expect anything actualy visible).
        /// 2 or more coordinates will result in a sort of 'free-form' line.
        /// Using multiple points is more cpu consuming than just two points, so please use it consciously.
        /// </summary>
        /// <param name="canvas">The canvas to draw the stroke onto. Null refs are not checked at this point and may cause an crash.</param>
        public virtual void Draw(ICanvas canvas)
        {
            if (Paint == null)
            {
                throw new ArgumentNullException(paramName: "Paint cannot be null when drawing!");
            }

            if (coord.Count < 1)
            {
                throw new Exception(message: "Not enough coordinates for stroke!");
            }

            if (coord.Count == 1)
            {
                canvas.DrawPoint(x: coord[0].Item1, y: coord[0].Item2, paint: Paint);
            }
            else
            {
                // With n points, n - 1 segments are drawn.
                for (int i = 0; i < coord.Count - 1; i++)
                {
                    canvas.DrawLine(x1: coord[i].Item1, y1: coord[i].Item2, /**/ x2: coord[i + 1].Item1, y2: coord[i + 1].Item2, paint: Paint);
                }
            }
        }

        /// <summary>
        /// Instantly adds the given coordinates to the end of the coordinates list and top/left/right/bottom values (bounds).
        /// </summary>
        /// <param name="x">The X value of the coordinate point.</param>
        /// <param name="y">The Y value of the coordinate point.</param>
        public void AddEnd(float x, float y)
        {
            coord.Add(item: new Tuple<float, float>(item1: x, item2: y));
            IncreaseBounds(x: x, y: y);
        }

        /// <summary>
        /// Instantly adds the given coordinates to the start of the coordinates list and top/left/right/bottom values (bounds).
        /// </summary>
        /// <param name="x">The X value of the coordinate point.</param>
        /// <param name="y">The Y value of the coordinate point.</param>
        public void AddStart(float x, float y)
        {
            // AddAtIndex already grows the bounds. The repeated call has no further effect.
            AddAtIndex(index: 0, x: x, y: y);
            IncreaseBounds(x: x, y: y);
        }

        /// <summary>
        /// Instantly adds the given coordinates to the list and top/left/right/bottom values (bounds), where it is wished to be added. 
        /// Please consider using AddEnd and AddStart instead, since this method takes hard to make sense parameter (index).
        /// </summary>
        /// <param name="index">The index of the coordinate list where to add the new point.</param>
        /// <param name="x">The X value of the coordinate point.</param>
        /// <param name="y">The Y value of the coordinate point.</param>
        public void AddAtIndex(int index, float x, float y)
        {
            coord.Insert(index: index, item: new Tuple<float, float>(item1: x, item2: y));
            IncreaseBounds(x: x, y: y);
        }

        public virtual IDrawElement CopyAndClear()
        {
            // The constructor copies coord before it is cleared, so the copy keeps the points.
            Stroke copy = new Stroke(paint: Paint.Clone() as Paint, values: coord);
            coord.Clear();
            return copy;
        }

        /// <summary>
        /// Note for future advancements: <para/>
        /// If the stroke just contains two points, consider saving it as an Line element intsead.
        /// By default every stroke is a set or orders by coordinates. The standard &lt;path&gt; Element does so, too.
        /// Every coordinate is dependent from an command also known as par, like M (move to) or L (line to). This needs to be changed.
        /// </summary>
        public void Save(XmlDocument doc, XmlElement parent, int index, float norm)
        {
            //<path id="path918"
            //  style="fill:none;stroke:#3f3f3f;stroke-width:0.8px;stroke-linecap:butt;stroke-linejoin:miter;stroke-opacity:1"
            //  d="m 0,0 0,-54.336991 c 0,-4.420202 3.5797,-8.000001 8,-8.000001 C 53.411591-62.337992 28.5751-59.125196 119-64.336993" />
            XmlElement path = doc.CreateElement(qualifiedName: "path", namespaceURI: "http://www.w3.org/2000/svg");

            path.SetAttribute(name: "id", value: $"path{index}");
            path.SetAttribute(name: "style", value: "fill:none" +
                                                $";stroke:{(Paint.Color).ToString("#")}" +
                                                $";stroke-width:{(Paint.StrokeWidth * norm).ToString(provider: CultureInfo.InvariantCulture)}px" +
                                                ";stroke-linecap:round" +
                                                ";stroke-linejoin:miter" +
                                                $";stroke-opacity:{Paint.Color.Opacity.ToString(provider: CultureInfo.InvariantCulture)}");

            #region write stroke coordinates from 'coord' into an stringbuilder:
            StringBuilder b = new StringBuilder();
            //normally d is a set of commands with coordinates, that needs to be written to another files and even to other code
            //M means move to, find more commands (C-Bezier) in svg docu
            b.Append("M");
            // With no points, "d" is only "M", which the loader parses into an empty stroke.
            // Drawing that stroke throws.
            if (coord.Count > 0)
            {
                for (int i = 0; i < coord.Count; i++)
                {
                    string x = (coord[i].Item1 * norm).ToString(provider: CultureInfo.InvariantCulture);
                    string y = (coord[i].Item2 * norm).ToString(provider: CultureInfo.InvariantCulture);

                    // Writes "M x1,y1 x2,y2 ...", the format that ParseCoordinates_M reads back.
                    b.Append(" ").Append(x).Append(",").Append(y);
                }
            }
            path.SetAttribute(name: "d", value: b.ToString());
            #endregion

            parent.AppendChild(newChild: path);
        }

        /// <summary>
        /// Checks the given values against the max and min coordinates of the canvas.
        /// If given values exceed them, the bounds will be increased one time.
        /// </summary>
        /// <param name="x">The X-value which needs to be checked.</param>
        /// <param name="y">The Y-value which needs to be checked.</param>
        private void IncreaseBounds(float x, float y)
        {
            if (x < left)
            {
                left = (int)x;
            }
            else if (x > right)
            {
                right = (int)x;
            }
            if (y < top)
            {
                top = (int)y;
            }
            else if (y > bottom)
            {
                bottom = (int)y;
            }
        }
    }
}
