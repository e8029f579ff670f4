/*
 * Three disposal outcomes; NONE = 0 is also the default of an unset value.
 */
namespace LORVAREL.Core.Values.Assignments
{
    public enum DisposalLocation
    {
        NONE = 0,
        CUSTOMER = 1,
        DUMPED = 2
    }
}
