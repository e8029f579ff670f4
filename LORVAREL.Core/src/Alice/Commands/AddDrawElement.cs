/*
 * Undoable command that adds one draw element to a drawing on Redo and removes that same element
 * instance on Undo, so Undo only reverses an earlier Redo.
 */
using LORVAREL.Core.Alice.DrawElements;
using LORVAREL.Core.Alice.Organizer;

namespace LORVAREL.Core.Alice.Commands
{
    public class AddDrawElement : IDrawCommand
    {
        private IDrawElement element;

        public string Text => "Added " + element.Name;

        public AddDrawElement(DrawElements.IDrawElement element)
        {
            this.element = element;
        }

        public void Redo(Drawing drawing)
        {
            drawing.AddElement(element);
        }

        public void Undo(Drawing drawing)
        {
            drawing.RemoveElement(element);
        }
    }
}
