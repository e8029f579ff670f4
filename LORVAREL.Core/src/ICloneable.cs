/*
 * Clone returns object, so callers cast the result, as in Paint.Clone() as Paint.
 */
namespace LORVAREL.Core
{
    public interface ICloneable
    {
        object Clone();
    }
}
