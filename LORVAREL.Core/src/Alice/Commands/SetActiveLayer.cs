/*
 * Undoable command that activates a layer by name, while Undo restores the previous active layer
 * by the index the caller passed in, not one read from the drawing.
 */
using LORVAREL.Core.Alice.Organizer;

namespace LORVAREL.Core.Alice.Commands
{
    public class SetActiveLayer : IDrawCommand
    {
        int oldIndex;
        string layer;

        public string Text => "Set \"" + layer + "\" as active layer";

        public SetActiveLayer(int oldIndex, string layer)
        {
            this.oldIndex = oldIndex;
            this.layer = layer;
        }

        public void Redo(Drawing drawing)
        {
            drawing.SetActiveLayer(layer);
        }

        public void Undo(Drawing drawing)
        {
            drawing.SetActiveLayer(oldIndex);
        }
    }
}
