/*
 * Values start at 1, so the default 0 is not a defined status and shows an unset field.
 */
namespace LORVAREL.Core.Values
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true, Feature = "MembersOnly")]
    public enum AtlasTimeRequestStatus
    {
        Pending = 1,
        Declined = 2,
        Accepted = 3,
        Withdrawn = 4,
        AcceptedMod = 5,
        AcceptedAuto = 6,
    }
}
