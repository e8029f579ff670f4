/*
 * Three-valued state ordered FALSE = 0, INTERMEDIATE = 1, TRUE = 2; the default is FALSE.
 */
namespace LORVAREL.Core.Values
{
    public enum TriState
    {
        FALSE,
        INTERMEDIATE,
        TRUE
    }
}
