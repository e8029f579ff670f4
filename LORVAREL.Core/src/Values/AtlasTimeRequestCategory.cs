/*
 * Four request categories with implicit values 0 to 3; Customer = 0 is the default.
 */
namespace LORVAREL.Core.Values
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true, Feature = "MembersOnly")]
    public enum AtlasTimeRequestCategory
    {
        Customer,
        Assignment,
        Other,
        Flyer
    }
}
