/*
 * Tests DrawHolder: tools turn simulated touches into commands, which are drawn on layers, undone,
 * saved and reloaded. A canvas that records each draw call as text makes the drawn output
 * comparable.
 */
using System.Drawing;
using LORVAREL.Core.Alice.DrawElements;
using LORVAREL.Core.Alice.Materials;
using LORVAREL.Core.Alice.Organizer;
using LORVAREL.Core.Alice.Tools;
using Xunit;

namespace LORVAREL.Core.Tests
{
    public class DrawingTests
    {
        /// <summary>
        /// Only line calls include the paint color, text is trimmed, and images are recorded with
        /// their rectangle alone.
        /// </summary>
        class RecordingCanvas : ICanvas
        {
            public List<string> Calls = new List<string>();
            public void DrawPoint(float x, float y, Paint paint) => Calls.Add($"P {x},{y}");
            public void DrawLine(float x1, float y1, float x2, float y2, Paint paint) => Calls.Add($"L {x1},{y1},{x2},{y2},{paint.Color}");
            public void DrawCircle(float x, float y, float r, Paint fill, Paint outline) => Calls.Add($"C {x},{y},{r}");
            public void DrawText(float x, float y, Font font, string text) => Calls.Add($"T {x},{y},{text.Trim()}");
            public void DrawImage(Rectangle size, object img) => Calls.Add($"I {size}");
        }

        static List<string> Drawn(DrawHolder h)
        {
            var canvas = new RecordingCanvas();
            h.Draw(canvas);
            return canvas.Calls;
        }

        // The pen drags through the points; the line tool takes each point as a tap.
        static void Touch(DrawHolder h, int tool, params (float x, float y)[] points)
        {
            var t = h.CurrentTool = h.DrawTools[tool];
            for (int i = 0; i < points.Length; i++)
            {
                // For the line tool every point is its own down and up. For the other tools the
                // first point goes down, the middle points move and the last point goes up. With
                // no points, as for the sticker, no touch is sent at all.
                if (i == 0 || tool == 1) t.TouchDown(points[i].x, points[i].y);
                if (i == points.Length - 1 || tool == 1) t.TouchUp(points[i].x, points[i].y);
                else if (i > 0) t.TouchMove(points[i].x, points[i].y);
            }
            // Going through DoCommand makes the tool's result undoable.
            h.DoCommand(t.ToCommand());
        }

        [Fact]
        public void StrokeLineAndStickerOnLayersSurviveUndoSaveAndLoad()
        {
            var h = new DrawHolder();
            // A scale of 1 makes measured lengths equal the drawing units.
            h.SetUnit("cm", 1);
            // The pen gives down (0,0), move (10,0) and up (10,10), which is drawn as two
            // segments.
            Touch(h, 0, (0, 0), (10, 0), (10, 10));
            h.NewLayer();
            // The line from (0,0) to (30,40) is sqrt(900 + 1600) = 50 long, so it gets the label
            // "50.00 cm" at its midpoint, (15,20).
            Touch(h, 1, (0, 0), (30, 40));
            ((StickerTool)h.DrawTools[2]).Graphic = new Graphic { Size = new Rectangle(5, 5, 20, 20), DataUri = "data:image/png;base64,AAAA" };
            Touch(h, 2);
            Touch(h, 0, (50, 50), (60, 60));
            // Only the last stroke is undone, which is why the (50,50) stroke is not drawn and a
            // redo is possible.
            h.Undo();

            Assert.True(h.CanRedo);
            // The heads are listed newest layer first, followed by the unit layer.
            Assert.Equal(new[] { "Layer 2", "Layer 1", "unit" }, h.GetLayerHeads().Select(l => l.Name));
            var drawn = Drawn(h);
            // Layer 2's line and label are drawn before Layer 1's pen segments, and no image call
            // appears among them.
            Assert.Equal(new[] { "L 0,0,30,40,FF000000", "L 0,0,10,0,FF000000", "L 10,0,10,10,FF000000", "T 15,20,50.00 cm" }, drawn);

            var path = Path.GetTempFileName();
            var again = Path.GetTempFileName();
            h.Save(path);
            var loaded = new DrawHolder();
            loaded.Load(path);
            loaded.Save(again);

            Assert.Equal(3, loaded.GetLayerHeads().Count);
            Assert.Equal(drawn, Drawn(loaded));
            // Saving a loaded drawing gives the same text, so a save and load round trip changes
            // nothing.
            Assert.Equal(File.ReadAllText(path), File.ReadAllText(again));
            // The sticker's graphic is saved under the name "graphic1".
            Assert.Contains("graphic1", File.ReadAllText(again));

            // Undoing a removal puts the layer back in its place, and the active layer with it.
            var active = loaded.ActiveLayerIndex;
            loaded.RemoveLayer("Layer 2");
            loaded.Undo();
            Assert.Equal(new[] { "Layer 1", "Layer 2", "Layer 3" }, loaded.GetLayerHeads().Select(l => l.Name));
            Assert.Equal(active, loaded.ActiveLayerIndex);
        }
    }
}
