/*
 * Undoable command that moves a layer between indices; Undo calls MoveLayer with the two indices
 * swapped, for example a move from 2 to 0 is undone by 0 to 2.
 */
namespace LORVAREL.Core.Alice.Commands
{
    public class MoveLayer : IDrawCommand
    {
        private int source;
        private int target;

        public string Text => "Moved layer from index " + source + " to index " + target;

        public MoveLayer(int source, int target)
        {
            this.source = source;
            this.target = target;
        }

        public void Redo(Organizer.Drawing drawing)
        {
            drawing.MoveLayer(source, target);
        }

        public void Undo(Organizer.Drawing drawing)
        {
            drawing.MoveLayer(target, source);
        }
    }
}
