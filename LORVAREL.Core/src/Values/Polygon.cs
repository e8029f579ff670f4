using System;
using System.Linq;
using LORVAREL.Core.Util;

namespace LORVAREL.Core.Values
{
    /// <summary>
    /// Beschreibt ein nicht überschneidendes, einfaches Vieleck.
    /// </summary>
    /// <remarks>
    /// Die Pkt. eines Vielecks A sind nach dem mathematisch Negativen Umlaufsinn (im Uhrzeigersinn) zu nummerieren
     /// </remarks>
    public class Polygon
    {
        private Vector2D[] points;

        /// <summary>
        /// Gibt die Anzahl der im Polygon vorhandenen Pkt zurück.
        /// </summary>
        public int Count => points.Length;

        /// <summary>
        /// Gibt die Punkte als Array zurück.
        /// </summary>
        public Vector2D[] ToPointArray() => ArrayHelper.CloneCast<Vector2D>(points);

        /// <summary>
        /// Gibt den durchschnittlichen Mittelpunkt zurück, also die Koordinaten an denen die X und Y Werte, aus der Mitte gemittelt sind. 
        /// Nicht zu verwechseln mit dem Geschwerpunkt.
        /// </summary>
        public Vector2D AverageCenter { get; }

        /// <summary>
        /// Initialisiert ein neues Polygon.
        /// </summary>
        /// <param name="points">Die zuzuweisenden Punkte</param>
        public Polygon(Vector2D[] points)
        {
            // The array is copied so later changes to the caller's array do not alter the polygon.
            this.points = points.ToArray();
            // An empty polygon gets (0, 0) as centre because Average would throw on an empty
            // sequence.
            AverageCenter = points.Length == 0 ? new Vector2D(0, 0) : new Vector2D(points.Average(x => x.X), points.Average((x => x.Y)));
        }

        /// <summary>
        /// Gibt umschließende Rechteck für das gegebene Polygon zurück.
        /// </summary>
        /// <param name="explode">Rechteck zusätzlich um diesen Wert in jede Richtung vergrößern.</param>
        /// <exception cref="InvalidOperationException"></exception>
        public Polygon GetBoundingBox(double explode = 0)
        {
            if (points.Length == 0)
            {
                throw new InvalidOperationException("Bounding box needs a polygon of at least one point");
            }

            var minx = double.MaxValue;
            var maxx = double.MinValue;
            var miny = double.MaxValue;
            var maxy = double.MinValue;

            for (var i = 0; i < Count; i++)
            {
                var v = points[i];
                minx = v.X <= minx ? v.X : minx;
                maxx = v.X >= maxx ? v.X : maxx;
                miny = v.Y <= miny ? v.Y : miny;
                maxy = v.Y >= maxy ? v.Y : maxy;
            }

            if (explode > 0)
            {
                minx -= explode;
                maxx += explode;
                miny -= explode;
                maxy += explode;
            }

            // Corners are listed in the order bottom-left, top-left, top-right, bottom-right,
            // which is clockwise with y pointing upwards.
            var list = new[] { new Vector2D(minx, miny), new Vector2D(minx, maxy), new Vector2D(maxx, maxy), new Vector2D(maxx, miny) };

            return new Polygon(list);
        }

        /// <summary>
        /// Gibt die Breite des Polygons zurück.
        /// </summary>
        /// <exception cref="InvalidOperationException"></exception>
        public double GetWidth()
        {
            if (Count < 2)
            {
                throw new InvalidOperationException("Width needs a polygon of at least two points");
            }
            var minx = double.MaxValue;
            var maxx = double.MinValue;

            for (var i = 0; i < Count; i++)
            {
                var v = points[i];
                minx = v.X <= minx ? v.X : minx;
                maxx = v.X >= maxx ? v.X : maxx;
            }

            return maxx - minx;
        }

        /// <summary>
        /// Gibt die Höhe des Polygons zurück.
        /// </summary>
        /// <exception cref="InvalidOperationException"></exception>
        public double GetHeight()
        {
            if (Count < 2)
            {
                throw new InvalidOperationException("Height needs a polygon of at least two points");
            }
            var miny = double.MaxValue;
            var maxy = double.MinValue;

            for (var i = 0; i < Count; i++)
            {
                var v = points[i];
                miny = v.Y <= miny ? v.Y : miny;
                maxy = v.Y >= maxy ? v.Y : maxy;
            }

            return maxy - miny;
        }

        /// <summary>
        /// Berechnet die Fläche des gegebenen Vielecks.
        /// </summary>
        public double CalculateArea()
        {
            var area = 0d;
            for (var i = 0; i < points.Length; i++)
            {
                // The modulo closes the ring by pairing the last point with the first; the
                // shoelace sum is signed, so Abs makes the area independent of orientation.
                var v = (i + 1) % points.Length;
                area += points[i].X * points[v].Y - points[i].Y * points[v].X; // Formel für die Vektor-Kreuzung
            }

            return Math.Abs(area) / 2;
        }

        /// <summary>
        /// Berechnet die Reale Fläche bei 2D Koordinaten.
        /// </summary>
        public double CalculateGPSArea()
        {
            if (points.Length == 0)
            {
                return 0;
            }
            // With one or two points CalculateArea yields 0, so the result is 0 square metres.
            var middle = new Vector2D(points.Average(x => x.X), points.Average(x => x.Y));
            const double xTranslate = 111194.92664455873;      // 1° in m
            // X is treated as latitude here: one degree of Y shrinks with the cosine of the mean
            // X, taken as equator circumference divided by 360.
            double yTranslate = 40030173.59204114 * Math.Cos(middle.X * Math.PI / 180.0) / 360; // Ortsabhängig
            double lengthTranslateTerm = xTranslate * yTranslate;
            return CalculateArea() * lengthTranslateTerm;
        }

        /// <summary>
        /// Berechnet den Abstand des Punktes zum Polygon auf der Erdoberfläche und gibt das Ergebnis in Metern zurück.
        /// </summary>
        /// <param name="point">Der zu berechnendende Punkt.</param>
        /// <returns>Der Abstand zum Polygon in m.</returns>
        public double DistancePointGPS(Vector2D point)
        {
            double x_scale = 1;
            // The Y axis is scaled by cos(latitude) so both axes count in equal-length degrees
            // before the single conversion to metres below.
            double y_scale = Math.Cos(AverageCenter.X * Math.PI / 180.0);
            double distance = DistancePoint(point, x_scale, y_scale);
            const double xTranslate = 111194.92664455873;      // 1° in m
            return distance * xTranslate;
        }

        /// <summary>
        /// Berechnet den Abstand des Punktes zum Polygon nach, skaliert mit einem beliebigen Faktor.
        /// </summary>
        /// <param name="point">Der zu berechnendende Punkt.</param>
        /// <param name="x_scale">Skalierung der X-Achse um diesen Wert.</param>
        /// <param name="y_scale">Skalierung der Y-Achse um diesen Wert.</param>
        /// <returns>Der Abstand zum Polygon, skaliert um den x- und Y-Faktor.</returns>
        public double DistancePoint(Vector2D point, double x_scale = 1, double y_scale = 1)
        {
            // The containment test runs on unscaled coordinates, before the point itself is
            // scaled.
            if (ContainsPoint(point))
            {
                return 0;
            }
            point = new Vector2D(point.X * x_scale, point.Y * y_scale);
            double minSqDistance = double.MaxValue;
            for (int i = 0; i < points.Length; i++)
            {
                var j = (i + 1) % points.Length;
                // Passing true stops the already scaled point from being scaled a second time
                // inside the segment test.
                var sqDistance = DistancePointLineSQ(points[i], points[j], point, x_scale, y_scale, true);
                if (sqDistance < minSqDistance)
                {
                    minSqDistance = sqDistance;
                }
            }

            return Math.Sqrt(minSqDistance);
        }

        /// <summary>
        /// Berechnet das Quadrat der Abstanden vom Punkt zur gegebenen Linie. Hier ist die Reihenfolge der Punkte wichtig.
        /// </summary>
        /// <param name="a">Der Anfangspunkt der Linie.</param>
        /// <param name="b">Der Endpunkt der Linie.</param>
        /// <param name="point">Der zu berechnendende Punkt.</param>
        /// <param name="x_scale">Faktor mit dem der X-Wert multipliziert wird.</param>
        /// <param name="y_scale">Faktor mit dem der Y-Wert multipliziert wird.</param>
        /// <param name="isPointScaled">Falls der letzte Parameter bereits skaliert ist, wird dieser Flag auf true gesetzt. Ansonsten bitte auf false lassen.</param>
        /// <returns>Das QUADRAT der Distanz von einer Liniensegment zu einem Punkt, skaliert um den x- und Y-Faktor.</returns>
        private static double DistancePointLineSQ(Vector2D a, Vector2D b, Vector2D point, double x_scale = 1, double y_scale = 1, bool isPointScaled = false)
        {
            return DistancePointLineSQ_withPoint(a, b, point, x_scale, y_scale, isPointScaled).DistanceSQ;
        }

        private static (Vector2D Point, double DistanceSQ) DistancePointLineSQ_withPoint(Vector2D a, Vector2D b,
            Vector2D point, double x_scale = 1, double y_scale = 1, bool isPointScaled = false)
        {
            if (x_scale != 1 || y_scale != 1)
            {
                a = new Vector2D(a.X * x_scale, a.Y * y_scale);
                b = new Vector2D(b.X * x_scale, b.Y * y_scale);
                if (!isPointScaled)
                    point = new Vector2D(point.X * x_scale, point.Y * y_scale);
            }

            var delta = b - a;
            // param is the projection of the point onto the segment as a fraction of its length;
            // clamping to [0, 1] picks the nearest endpoint when the foot lies outside.
            var param = (point - a) * delta / delta.LengthSq;
            if (param < 0)
            {
                param = 0;
            }
            else if (param > 1)
            {
                param = 1;
            }
            var intersectPoint = a + param * delta;
            return (intersectPoint, (intersectPoint - point).LengthSq);
        }

        /// <summary>
        /// Berechnet den Geschwerpunkt des Polygons.
        /// </summary>
        public Vector2D CalculateCenterOfGravity()
        {
            var area = 0d;
            var x = 0d;
            var y = 0d;
            for (var i = 0; i < points.Length; i++)
            {
                var iNext = (i + 1) % points.Length;
                var xy = points[i].X * points[iNext].Y - points[i].Y * points[iNext].X;
                area += xy;
                x += (points[i].X + points[iNext].X) * xy;
                y += (points[i].Y + points[iNext].Y) * xy;
            }

            // The signed area is used without Abs, so the centroid formula works for both
            // orientations; a degenerate polygon with area 0 yields NaN or infinity. The sum is
            // twice the area, so 6 * A is 3 * area.
            x /= 3 * area;
            y /= 3 * area;
            return new Vector2D(x, y);
        }

        /// <summary>
        /// Prüft ob ein Punkt innerhalb des Polygons liegt.
        /// </summary>
        /// <param name="point">Der zu Prüfende Punkt.</param>
        public bool ContainsPoint(Vector2D point)
        {
            int count = 0;
            for (var i = 0; i < points.Length; i++)
            {
                var j = (i + 1) % points.Length;
                // A point lying on a vertex, within a squared distance of 1e-14, counts as inside.
                if ((points[i] - point).LengthSq < 1e-14)
                {
                    return true;
                }

                // Ray casting towards +X: each edge that spans the point's Y and crosses at or
                // right of the point flips the parity. An edge counts its lower end only, so a ray
                // through a vertex is not counted twice.
                if (points[i].Y <= point.Y && points[j].Y > point.Y || points[i].Y > point.Y && points[j].Y <= point.Y)
                {
                    // Nearly vertical edges are handled separately so the slope m never divides by
                    // a near-zero X difference.
                    if (Math.Abs(points[i].X - points[j].X) < 1e-7)
                    {
                        if (points[i].X >= point.X)
                        {
                            count++;
                        }
                    }
                    else
                    {
                        var m = (points[i].Y - points[j].Y) / (points[i].X - points[j].X);
                        var t = points[i].Y - m * points[i].X;
                        var intersection = (point.Y - t) / m;
                        if (intersection >= point.X)
                        {
                            count++;
                        }
                    }
                }
            }


            return count % 2 == 1;
        }

        /// <summary>
        /// Prüft ob ein Zirkel das Polygon schneidet.
        /// </summary>
        /// <param name="center">Mittelpunkt des Zirkels.</param>
        /// <param name="radius">Radius des Zirkels.</param>
        public bool IntersectsWithCircle(Vector2D center, double radius)
        {
            return ContainsPoint(center) || CircleIntersectsWithBorder(center, radius);
        }

        /// <summary>
        /// Prüft ob ein Zirkel den Rand des Polygons schneidet.
        /// </summary>
        /// <param name="center">Mittelpunkt des Zirkels.</param>
        /// <param name="radius">Radius des Zirkels.</param>
        private bool CircleIntersectsWithBorder(Vector2D center, double radius)
        {
            for (var i = 0; i < points.Length; i++)
            {
                var j = (i + 1) % points.Length;
                if (CircleIntersectsWithLine(center, radius, points[i], points[j]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Prüft ob ein Zirkel die Linie schneidet.
        /// </summary>
        /// <param name="center">Mittelpunkt des Zirkels.</param>
        /// <param name="radius">Radius des Zirkels.</param>
        /// <param name="a">Anfangspunkt der Linie.</param>
        /// <param name="b">Endpunkt der Linie.</param>
        private bool CircleIntersectsWithLine(Vector2D center, double radius, Vector2D a, Vector2D b)
        {
            var delta = b - a;
            var orth = Vector2D.Orthogonal(delta);
            // This is the perpendicular distance to the infinite line through a and b, used as a
            // quick rejection before the segment check.
            var distance = Math.Abs(orth * (center - a) / orth.Length);

            if (distance > radius)
                return false;
            var param = delta * (center - a);
            // When the projection falls outside the segment, the nearest point is an endpoint, so
            // the distance becomes the shorter endpoint distance.
            if (param < 0 || param > delta.LengthSq)
                distance = Math.Min((center - a).Length, (center - b).Length);
            // Strictly less than: a circle that only touches an edge does not count as
            // intersecting.
            return distance < radius;
        }
    }
}
