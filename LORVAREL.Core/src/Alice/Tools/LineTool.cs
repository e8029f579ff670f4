/*
 * Builds a polyline from taps. A tap away from the existing points adds a vertex, and a tap within
 * 15 units of one grabs it; dragging then moves the grabbed vertex, optionally held horizontal or
 * vertical and snapped closed onto the first point. The preview shows each segment with its length
 * in the chosen unit. Undo and Redo step through the in-progress points for DrawHolder. ToCommand
 * turns the points into one command group that adds the stroke, makes sure a unit layer exists and
 * adds one length label per segment, then clears the points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LORVAREL.Core.Alice.Commands;
using LORVAREL.Core.Alice.DrawElements;
using LORVAREL.Core.Alice.Materials;
using LORVAREL.Core.Alice.Organizer;

namespace LORVAREL.Core.Alice.Tools
{
    public class LineTool : IDrawTool
    {
        public Paint Paint { get; private set; }
		//normalization
		public float Normalize { get; set; } = 1;

		public string UnitType { get; set; } = "";
		public float UnitValue { get; set; } = 1;

		public Font Font { get; private set; } = new Font();

        /// <summary>
        /// Set by TouchUp; it turns on the vertex handles in the preview and is cleared by
        /// ToCommand or by undoing every point.
        /// </summary>
        bool lineComplete = false;

        /// <summary>
        /// Holds the vertices in order; undonePoints is a stack of removed vertices for Redo and is
        /// cleared whenever a new vertex is added.
        /// </summary>
        List<Tuple<float, float>> points = new List<Tuple<float, float>>();
        List<Tuple<float, float>> undonePoints = new List<Tuple<float, float>>();
        /// <summary>
        /// snappedToEnd means the path is closed back to its first point; undidSnap records an
        /// undone closing so that Redo can restore it.
        /// </summary>
        bool snappedToEnd;
        bool undidSnap;

        public LineTool(Paint paint)
        {
            Paint = paint ?? throw new ArgumentNullException(nameof(Paint) + " cannot be null when creating line tool!");
            Font.TextSize = 15;
        }

        int selectedPoint;
        public void TouchDown(float x, float y)
        {
            selectedPoint = -1;
            for (int i = 0; i < points.Count; i++)
            {
                // 225 is 15 squared, so squared distances are compared and no square root is
                // needed: a tap at (10, 10) near a vertex at (0, 0) gives 200 and grabs that
                // vertex; the first match wins.
                if (225 >= (points[i].Item1 - x) * (points[i].Item1 - x) + (points[i].Item2 - y) * (points[i].Item2 - y))
                {
                    selectedPoint = i;
                    break;
                }
            }

            if (selectedPoint == -1)
            {
                // With StickToAngles, the new vertex copies one coordinate of the last vertex
                // along the dominant axis: from (0, 0), a tap at (30, 10) becomes (30, 0).
                if (!StickToAngles || points.Count == 0)
                {
                    points.Add(new Tuple<float, float>(x, y));
                }
                else
                {
                    if (Math.Abs(points.Last().Item1 - x) > Math.Abs(points.Last().Item2 - y))
                    {
                        points.Add(new Tuple<float, float>(x, points.Last().Item2));
                    }
                    else
                    {
                        points.Add(new Tuple<float, float>(points.Last().Item1, y));
                    }
                }
                undonePoints.Clear();
                undidSnap = false;
                // The new vertex becomes selected, so a drag that follows the tap moves it.
                selectedPoint = points.Count - 1;
                snappedToEnd = false;
            }
        }

        public bool StickToAngles { get; set; }
        public bool SnapVertices { get; set; }
        public void TouchMove(float x, float y)
        {
            if (selectedPoint > -1 && selectedPoint < points.Count)
            {
                Tuple<float, float> newPoint;
                if (!StickToAngles)
                {
                    newPoint = new Tuple<float, float>(x, y);
                }
                else
                {
                    var currPoint = points[selectedPoint];
                    // The angle constraint is taken against the previous vertex, or against the
                    // next one for vertex 0; a lone point is constrained against itself.
                    var otherPoint = selectedPoint == 0 ?
                        (points.Count > 1 ? points[selectedPoint + 1] : currPoint) :
                        points[selectedPoint - 1];
                    if (Math.Abs(otherPoint.Item1 - x) > Math.Abs(otherPoint.Item2 - y))
                    {
                        newPoint = new Tuple<float, float>(x, otherPoint.Item2);
                    }
                    else
                    {
                        newPoint = new Tuple<float, float>(otherPoint.Item1, y);
                    }
                }
                // The snap check runs only while the path is open; once it has closed, later moves
                // fall through to the plain assignment below.
                if (SnapVertices && points.Count > 1 && !snappedToEnd)
                {
                    if (selectedPoint == points.Count - 1)
                    {
                        var difX = points[0].Item1 - newPoint.Item1;
                        var difY = points[0].Item2 - newPoint.Item2;
                        // Dragging the last vertex within 15 units of the first closes the path:
                        // the dragged vertex is dropped, and the closing segment runs from the new
                        // last vertex back to the first.
                        snappedToEnd = 225 >= (difX * difX + difY * difY);
                        if (snappedToEnd)
                        {
                            points.RemoveAt(points.Count - 1);
                        }
                        else
                        {
                            points[selectedPoint] = newPoint;
                        }
                    }
                    else if (selectedPoint == 0)
                    {
                        var difX = points.Last().Item1 - newPoint.Item1;
                        var difY = points.Last().Item2 - newPoint.Item2;
                        snappedToEnd = 225 >= (difX * difX + difY * difY);
                        if (snappedToEnd)
                        {
                            points.RemoveAt(points.Count - 1);
                        }
                        else
                        {
                            points[selectedPoint] = newPoint;
                        }
                    }
                }
                else
                {
                    points[selectedPoint] = newPoint;
                }
            }
            HasPreview = true;
        }

        public void TouchUp(float x, float y)
        {
            // The release position is applied as a final move before the line is marked complete.
            TouchMove(x, y);
            HasPreview = true;
            lineComplete = true;
        }

        public void DrawPreview(ICanvas canvas)
        {
            if (points.Count == 1)
            {
                canvas.DrawPoint(points[0].Item1, points[0].Item2, Paint);
            }
            else
            {
                // Each label sits at the segment midpoint and shows the length times Normalize
                // divided by UnitValue: a segment 100 long with Normalize 0.5 and UnitValue 10
                // reads 5.00 followed by UnitType.
                for (int i = 0; i < points.Count - 1; i++)
                {
                    var w = points[i].Item1 - points[i + 1].Item1;
                    var h = points[i].Item2 - points[i + 1].Item2;
                    double distance = Math.Sqrt(w * w + h * h);
                    canvas.DrawLine(points[i].Item1, points[i].Item2, points[i + 1].Item1, points[i + 1].Item2, Paint);
                    canvas.DrawText(points[i].Item1 - w / 2, points[i].Item2 - h / 2, Font, $"{distance * Normalize / UnitValue:0.00} {UnitType}");
                }
                // A closed path also draws the closing segment from the first point to the last,
                // with its own label.
                if (snappedToEnd)
                {
                    var lastPoint = points.Last();
                    var w = lastPoint.Item1 - points[0].Item1;
                    var h = lastPoint.Item2 - points[0].Item2;
                    double distance = Math.Sqrt(w * w + h * h);
                    canvas.DrawLine(points[0].Item1, points[0].Item2, lastPoint.Item1, lastPoint.Item2, Paint);
                    canvas.DrawText(lastPoint.Item1 - w / 2, lastPoint.Item2 - h / 2, Font, $"{distance * Normalize / UnitValue:0.00} {UnitType}");
                }
            }
            if (lineComplete)
            {
                foreach (var point in points)
                {
                    // Vertex handles are drawn with radius 15, the same as the grab radius used in
                    // TouchDown.
                    canvas.DrawCircle(point.Item1, point.Item2, 15, new Paint { Color = Color.White(), AntiAlias = true }
                    , new Paint { Color = Color.Black(), StrokeWidth = 1.5f, AntiAlias = true });
                }
            }
        }

        /// <summary>
        /// Undo first reopens a closed path and then removes vertices one at a time; returning true
        /// tells DrawHolder to leave its command stack alone.
        /// </summary>
        public bool Undo()
        {
            if (points.Count > 0)
            {
                if (snappedToEnd)
                {
                    snappedToEnd = false;
                    undidSnap = true;
                }
                else
                {
                    undonePoints.Add(points[points.Count - 1]);
                    points.RemoveAt(points.Count - 1);
                    // With no points left, the tool reports no preview and no completed line.
                    if (points.Count == 0)
                    {
                        HasPreview = false;
                        lineComplete = false;
                    }
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Undone vertices are restored before a reopened closing: after undoing the closing and
        /// then one vertex, the first Redo restores the vertex and the second closes the path
        /// again.
        /// </summary>
        public bool Redo()
        {
            if (undonePoints.Count > 0)
            {
                points.Add(undonePoints[undonePoints.Count - 1]);
                undonePoints.RemoveAt(undonePoints.Count - 1);
                if (points.Count > 0)
                {
                    HasPreview = true;
                    lineComplete = true;
                }
                return true;
            }
            if (undidSnap)
            {
                snappedToEnd = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A closed path is made explicit by repeating the first point at the end of the copied
        /// list.
        /// </summary>
        public IDrawCommand ToCommand()
        {
            HasPreview = false;
            lineComplete = false;
            List<Tuple<float, float>> actualPoints = new List<Tuple<float, float>>(points);
            if (snappedToEnd)
            {
                actualPoints.Add(actualPoints[0]);
            }
            // Labels are added by the layer name unit, so the group first makes sure a layer with
            // that name exists.
            UnitLayer unitLayer = new UnitLayer { Name = "unit", Visible = true };
            List<IDrawCommand> commands = new List<IDrawCommand>
            {
                new AddDrawElement(new Stroke(new Paint(Paint), actualPoints)),
                new AddLayerIfNotExistent(null, unitLayer, false)
            };
            // Labels are computed before points is cleared, because AddUnits reads the current
            // points.
            AddUnits(commands);
            var command = new CommandGroup(commands);
            points.Clear();
            return command;
        }

		private void AddUnits(List<IDrawCommand> commands)
		{
			// All labels created in one call share the single Font object returned by Font.Clone.
			var font = Font.Clone() as Font;
			for (int i = 0; i < points.Count - 1; i++)
			{
				var w = points[i].Item1 - points[i + 1].Item1;
				var h = points[i].Item2 - points[i + 1].Item2;
				double distance = Math.Sqrt(w * w + h * h);
				// RawValue holds the length times Normalize, while UnitValue and UnitType are
				// stored separately, which lets UnitLayer.SetUnit relabel the label later.
				var unit = new UnitText
				{
					RawValue = (float)distance * Normalize,
					UnitValue = UnitValue,
					UnitType = UnitType,
					Font = font,
					X = points[i].Item1 - w / 2,
					Y = points[i].Item2 - h / 2
				};
				commands.Add(new AddDrawElementAtLayer("unit", unit));
			}
			if (snappedToEnd)
			{
				var lastPoint = points.Last();
				var w = lastPoint.Item1 - points[0].Item1;
				var h = lastPoint.Item2 - points[0].Item2;
				double distance = Math.Sqrt(w * w + h * h);
				var unit = new UnitText
				{
					RawValue = (float)distance * Normalize,
					UnitValue = UnitValue,
					UnitType = UnitType,
					Font = font,
					X = lastPoint.Item1 - w / 2,
					Y = lastPoint.Item2 - h / 2
				};
				commands.Add(new AddDrawElementAtLayer("unit", unit));
			}
		}

		public string ID => "Line";

        /// <summary>
        /// Finished stays false; the line is committed only when ToCommand is called.
        /// </summary>
        public bool Finished => false;

        public bool HasPreview { get; private set; }
    }
}
