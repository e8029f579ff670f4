/*
 * Three picture kinds with implicit values; Default = 0 is also the enum default.
 */
namespace LORVAREL.Core.Values.Media
{
    public enum PictureType
    {
        Default,
        Early,
        Later
    }
}
