/*
 * Represents a signature as a list of strokes. Each stroke is a list of 2D points with a width and
 * an ARGB color. Stroke constructors accept points as vectors, as tuples of ints, floats or
 * doubles, as two endpoints, or as a flat array of alternating x and y values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace LORVAREL.Core.Materials
{
    public class Sign : List<Stroke>
    {
        /// <summary>
        /// A signature counts as empty when it has no strokes or when every stroke has fewer than
        /// two points. Three single-point strokes are therefore still empty.
        /// </summary>
        public bool IsEmpty => Count == 0 || this.All(x => x.Count < 2);

        public Sign() : base() { }

        public Sign(IEnumerable<Stroke> strokes) : base(strokes) { }
    }

    public class Stroke : List<Values.Vector2D>
    {
        public float Width { get; set; }

        /// <summary>
        /// The stored form of the color. The Color property converts to and from it on every
        /// access.
        /// </summary>
        public int ColorARGB { get; set; }

        public Color Color
        {
            get => Color.FromArgb(ColorARGB);
            set => ColorARGB = value.ToArgb();
        }

        public Stroke() : base() { }
        public Stroke(IEnumerable<Values.Vector2D> points) : base(points) { }

        public Stroke(IEnumerable<Tuple<int, int>> points) :
            base(points.Select(x => new Values.Vector2D(x.Item1, x.Item2)))
        { }

        public Stroke(IEnumerable<Tuple<float, float>> points) :
            base(points.Select(x => new Values.Vector2D(x.Item1, x.Item2)))
        { }

        public Stroke(IEnumerable<Tuple<double, double>> points) :
            base(points.Select(x => new Values.Vector2D(x.Item1, x.Item2)))
        { }

        public Stroke(Values.Vector2D p1, Values.Vector2D p2)
        {
            this.Add(p1);
            this.Add(p2);
        }

        public Stroke(double x1, double y1, double x2, double y2)
        {
            this.Add(new Values.Vector2D(x1, y1));
            this.Add(new Values.Vector2D(x2, y2));
        }

        /// <summary>
        /// Creates a stroke by parameters: x1, y1, x2, y2, x3, y3, ...
        /// </summary>
        /// <param name="points">x/y pairs of alternating line points</param>
        public Stroke(params double[] points)
        {
            // An empty array gives a stroke with no points. An odd count throws before any point
            // is added. For example, 1, 2, 3, 4 gives the points (1,2) and (3,4).
            if (points.Length > 0)
            {
                if (points.Length % 2 != 0)
                {
                    throw new ArgumentException("Can not create stroke with odd number of x and y values");
                }

                for (int ind = 0; ind < points.Length - 1; ind += 2)
                {
                    this.Add(new Values.Vector2D(points[ind], points[ind + 1]));
                }
            }
        }
    }
}
