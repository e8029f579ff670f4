/*
 * Accepts any number of objects at once through a params array.
 */
using System.Reflection;

namespace LORVAREL.Core.Connection
{
	[Obfuscation( Exclude = true, ApplyToMembers = true )]
	public interface IUploadManager
	{
		void Enqueue( params object[] data );
	}
}
