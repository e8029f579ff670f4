/*
 * Composite command that runs several commands as one undo step: Redo runs them in list order and
 * Undo in reverse, so later commands are reverted before the earlier ones.
 */
using System.Collections.Generic;
using System.Linq;

namespace LORVAREL.Core.Alice.Commands
{
    public class CommandGroup : IDrawCommand
    {
        IList<IDrawCommand> commands;

        /// <summary>
        /// Joins the child texts with a newline and tab.
        /// </summary>
        public string Text => string.Join("\n\t", commands.Select(x => x.Text));

        public CommandGroup(params IDrawCommand[] commands)
        {
            this.commands = commands;
        }

        public CommandGroup(IList<IDrawCommand> commands)
        {
            this.commands = commands;
        }

        public void Redo(Organizer.Drawing drawing)
        {
            foreach (var c in commands)
            {
                c.Redo(drawing);
            }
        }

        public void Undo(Organizer.Drawing drawing)
        {
            for (int index = commands.Count - 1; index >= 0; index--)
            {
                IDrawCommand c = commands[index];
                c.Undo(drawing);
            }
        }
    }
}
