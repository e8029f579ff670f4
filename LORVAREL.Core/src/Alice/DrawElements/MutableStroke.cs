/*
 * Stroke variant with a Quality factor that thins how it is drawn and, through ToStroke, yields a
 * plain Stroke keeping about Quality times the points. The default of 1 keeps every point and
 * draws every segment.
 */
using System;
using System.Collections.Generic;
using LORVAREL.Core.Alice.Materials;

namespace LORVAREL.Core.Alice.DrawElements
{
    public class MutableStroke : Stroke
    {
        public float Quality { get; set; } = 1;

        public MutableStroke(Paint paint, IEnumerable<Tuple<float, float>> coord = null) : base(paint: paint, values: coord)
        {
        }

        public override IDrawElement CopyAndClear()
        {
            // The copy gets a cloned paint and the current points; the base constructor adds them
            // to its own new list, so clearing coord afterwards leaves the copy intact.
            MutableStroke copy = new MutableStroke(paint: Paint.Clone() as Paint, coord: coord);
            coord.Clear();
            return copy;
        }

        public override void Draw(ICanvas canvas)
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
                // skip is the number of points times Quality, at least 1, for example 10 points at
                // 0.5 gives 5.
                int skip = Math.Max(1, (int)(coord.Count * Quality));
                for (int i = 0; i < coord.Count - 1; i++)
                {
                    // After the first multiple of skip, the segment starting at each multiple is
                    // left out below and a line from two points back bridges the gap; with 10
                    // points and skip 5, segment 5–6 is skipped and 4–6 drawn at i 6.
                    if (i > skip && (i - 1) % skip == 0)
                    {
                        canvas.DrawLine(x1: coord[i - 2].Item1, y1: coord[i - 2].Item2, /**/ x2: coord[i].Item1, y2: coord[i].Item2, paint: Paint);
                    }

                    if (i == 0)
                    {
                        canvas.DrawLine(x1: coord[i].Item1, y1: coord[i].Item2, /**/ x2: coord[i + 1].Item1, y2: coord[i + 1].Item2, paint: Paint);
                    }
                    else if (i % skip != 0)
                    {
                        canvas.DrawLine(x1: coord[i].Item1, y1: coord[i].Item2, /**/ x2: coord[i + 1].Item1, y2: coord[i + 1].Item2, paint: Paint);
                    }
                }
            }
        }

        public IDrawElement ToStroke()
        {
            List<Tuple<float, float>> toUse = new List<Tuple<float, float>>(capacity: (int)(coord.Count * Quality));

            float runs = 0;
            int i = 0;
            foreach (Tuple<float, float> t in coord)
            {
                // runs grows by Quality per point and a point is kept whenever runs exceeds the
                // kept count; at Quality 0.5 points 0, 2, 4, 6, 8 are kept, 5 of 10.
                runs += Quality;
                if (runs > i)
                {
                    toUse.Add(t);
                    i++; 
                }
            }

            // The result uses this stroke's Paint instance, not a clone.
            return new Stroke(paint: Paint, values: toUse);
        }
    }
}
