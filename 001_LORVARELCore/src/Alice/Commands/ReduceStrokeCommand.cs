using LORVAREL.Core.Alice.DrawElements;
using LORVAREL.Core.Alice.Tools;

namespace LORVAREL.Core.Alice.Commands
{
    /// <summary>
    /// A request for the UI to thin a stroke. It is not a drawing command, so it has no undo or
    /// redo.
    /// </summary>
    public class ReduceStrokeCommand : IUICommand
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
    }
}
