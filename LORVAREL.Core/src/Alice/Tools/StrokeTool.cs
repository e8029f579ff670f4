/*
 * Records a freehand stroke from touch events in one MutableStroke: TouchDown starts it, moves and
 * release extend it, and Finished turns true on release. ToCommand clears the flags and wraps the
 * result of CopyAndClear in a ReduceStrokeCommand, together with the tool itself. Undo and Redo
 * return false, leaving both to DrawHolder's command stacks.
 */
using System;
using LORVAREL.Core.Alice.Commands;
using LORVAREL.Core.Alice.DrawElements;
using LORVAREL.Core.Alice.Materials;

namespace LORVAREL.Core.Alice.Tools
{
    public class StrokeTool : IDrawTool
    {
		//normalization
		public float Normalize { get; set; } = 1;

		public string UnitType { get; set; } = "inch";
		public float UnitValue { get; set; } = 1;
		public Paint Paint { get; private set; }
		private readonly MutableStroke stroke;

		public StrokeTool(Paint paint)
		{
			Paint = paint ?? throw new ArgumentNullException(nameof(Paint) + " cannot be null when creating stroke tool!");
			stroke = new MutableStroke(Paint, null);
		}

		public void TouchDown(float x, float y)
		{
			stroke.AddStart(x, y);
			HasPreview = true;
			Finished = false;
		}

		public void TouchMove(float x, float y)
		{
			stroke.AddEnd(x, y);
			HasPreview = true;
			Finished = false;
		}

		public void TouchUp(float x, float y)
		{
			stroke.AddEnd(x, y);
			HasPreview = true;
			Finished = true;
		}

		public void DrawPreview(ICanvas canvas)
		{
            // Nothing is drawn before the first point.
            if (stroke.Count > 0)
			    stroke.Draw(canvas);
		}

		public bool Undo()
		{
			return false;
		}
		public bool Redo()
		{
			return false;
		}

		public IDrawCommand ToCommand()
		{
			HasPreview = false;
			Finished = false;
			var command = new ReduceStrokeCommand(this,
				(MutableStroke)stroke.CopyAndClear());
			return command;
		}

		public string ID => "Pen";

		public bool Finished { get; private set; }

		public bool HasPreview { get; private set; }

	}
}
