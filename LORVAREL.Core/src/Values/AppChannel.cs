/*
 * Numeric order debug < alpha < beta < rc < release lets channels be compared with < and >=.
 */
namespace LORVAREL.Core.Values
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum AppChannel
    {
        debug = 0,
        alpha = 1,
        beta = 2,
        rc = 3,
        release = 4,
    }
}
