/*
 * Callback that takes one state object, the same shape as System.Threading.TimerCallback.
 */
namespace LORVAREL.Core.Util
{
	public delegate void TimerCallback( object state );
}
