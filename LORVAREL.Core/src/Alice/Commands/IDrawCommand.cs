/*
 * Undo and redo contract for a change that is applied to a Drawing.
 */
using LORVAREL.Core.Alice.Organizer;

namespace LORVAREL.Core.Alice.Commands
{
	public interface IDrawCommand : ICommand
	{
		void Redo( Drawing drawing );
		void Undo( Drawing drawing );
	}
}
