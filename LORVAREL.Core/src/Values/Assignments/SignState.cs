/*
 * Three signature states with implicit values; NotSigned = 0 is the default.
 */
namespace LORVAREL.Core.Values.Assignments
{
    public enum SignState
    {
        NotSigned,
        Signed,
        NotPresent
    }
}
