using LORVAREL.Core.Alice.DrawElements;
using LORVAREL.Core.Alice.Organizer;
using LORVAREL.Core.Alice.Tools;

namespace LORVAREL.Core.Alice.Commands
{
    /// <summary>
    /// A request for the UI to thin a stroke. Run on a drawing, it adds the stroke thinned by its
    /// Quality; undo removes it again.
    /// </summary>
    public class ReduceStrokeCommand : IUICommand, IDrawCommand
    {
        public IDrawTool Source { get; }
        public StrokeTool Tool { get; }
        public MutableStroke Stroke { get; }
        public string Text { get; set; }

        public ReduceStrokeCommand(StrokeTool source, MutableStroke stroke)
        {
            Source = source;
            // Source and Tool both hold the same StrokeTool.
            Tool = source;
            Stroke = stroke;
            Text = "Reduce stroke stops";
        }

        private IDrawElement reduced;

        public void Redo(Drawing drawing)
        {
            reduced = reduced ?? Stroke.ToStroke();
            drawing.AddElement(reduced);
        }

        public void Undo(Drawing drawing)
        {
            drawing.RemoveElement(reduced);
        }
    }
}
