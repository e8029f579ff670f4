/*
 * Exposes one flag, IgnoreUpload, for objects that take part in synchronization.
 */
using LORVAREL.Core.Materials;

namespace LORVAREL.Core.Connection
{
	public interface ISyncObject
	{
		bool IgnoreUpload { get; }
	}
}
