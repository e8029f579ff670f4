/*
 * Lets the user drag a graphic into place. A touch inside the graphic's bounds starts a move, each
 * move shifts the bounds by the pointer delta, and release ends the move. ToCommand wraps the
 * result of Graphic.CopyAndClear in an AddDrawElement command. Undo and Redo return false, so
 * DrawHolder's stacks handle all undo.
 */
using LORVAREL.Core.Alice.Commands;
using LORVAREL.Core.Alice.DrawElements;
using LORVAREL.Core.Alice.Materials;
using System.Drawing;
using System.Collections.Generic;

namespace LORVAREL.Core.Alice.Tools
{
    public class StickerTool : IDrawTool
    {
        private bool move = false;
        private Stack<Point> newPoints = new Stack<Point>();
        private Stack<Point> oldPoints = new Stack<Point>();
        //normalization
		public float Normalize { get; set; } = 1;
		
		public string UnitType { get; set; } = "";
		public float UnitValue { get; set; } = 1;
		public Graphic Graphic { get; set; } = new Graphic();
		public string ID => "Stickers";

        public bool Finished => false;

        /// <summary>
        /// A preview exists only once the graphic has data.
        /// </summary>
        public bool HasPreview => Graphic?.Data != null;
        private float translateX;
        private float translateY;
        public void TouchDown(float x, float y)
        {
            // Bounds are tested in whole units, so fractional touch positions are truncated.
            if (Graphic.Size.Contains((int)x, (int)y))
            {
                // Each drag start pushes the graphic's position before the move.
                newPoints.Push( new Point(Graphic.Size.X, Graphic.Size.Y));
                oldPoints.Clear();
                move = true;
                translateX = x;
                translateY = y;
            }
        }

        public void TouchMove(float x, float y)
        {
            if (move)
            {
                // The movement is a delta from the previous touch, not from the start, and is
                // truncated to int at each step: a step of 2.7 moves the graphic by 2.
                var dx = x - translateX;
                var dy = y - translateY;
                translateX = x;
                translateY = y;
                Graphic.Size.X += (int)dx;
                Graphic.Size.Y += (int)dy;
            }
        }

        public void TouchUp(float x, float y)
        {
            move = false;
        }

        public void DrawPreview(ICanvas canvas)
        {
            Graphic.Draw(canvas);
        }

        public bool Redo()
        {
            return false;
        }

        public bool Undo()
        {
            return false;
        }

        public IDrawCommand ToCommand()
        {
            return new AddDrawElement(Graphic.CopyAndClear());
        }
    }
}
