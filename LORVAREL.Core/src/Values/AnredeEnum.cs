/*
 * Salutation values fixed explicitly at 0 to 3; Keine = 0 is the default of an unset field.
 */
namespace LORVAREL.Core.Values
{
    [System.Reflection.Obfuscation(Exclude=true, ApplyToMembers = true, Feature = "MembersOnly")]
    public enum AnredeEnum
    {
        Keine   = 0x00,
        Herr    = 0x01,
        Frau    = 0x02,
        Familie = 0x03
    }
}
