/*
 * Undoable command that flips the visibility of the named layer; Redo and Undo are identical
 * because toggling twice restores the first state. If no layer has that name, both calls do
 * nothing.
 */
using LORVAREL.Core.Alice.Organizer;

namespace LORVAREL.Core.Alice.Commands
{
    public class ToggleLayerVisibility : IDrawCommand
    {
        string layer;

        public string Text => "Toggled visibility of \"" + layer + "\"";

        public ToggleLayerVisibility(string layer)
        {
            this.layer = layer;
        }

        public void Redo(Drawing drawing)
        {
            var l = drawing.FindLayer(layer);
            if (l != null)
            {
                l.Visible = !l.Visible;
            }
        }

        public void Undo(Drawing drawing)
        {
            var l = drawing.FindLayer(layer);
            if (l != null)
            {
                l.Visible = !l.Visible;
            }
        }
    }
}
