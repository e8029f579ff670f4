/*
 * Undoable command that renames a layer, finding it by its old name on Redo and by its new name on
 * Undo; when the lookup returns null, the call does nothing.
 */
using LORVAREL.Core.Alice.Organizer;

namespace LORVAREL.Core.Alice.Commands
{
    public class RenameLayer : IDrawCommand
    {
        string oldname;
        string newname;

        public string Text => "Renamed \"" + oldname + "\" to \"" + newname + "\"";

        public RenameLayer(string oldname, string newname)
        {
            this.oldname = oldname;
            this.newname = newname;
        }

        public void Redo(Drawing drawing)
        {
            var l = drawing.FindLayer(oldname);
            if (l != null)
            {
                l.Name = newname;
            }
        }

        public void Undo(Drawing drawing)
        {
            var l = drawing.FindLayer(newname);
            if (l != null)
            {
                l.Name = oldname;
            }
        }
    }
}
