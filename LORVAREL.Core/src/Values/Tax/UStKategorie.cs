/*
 * Tax categories with implicit values 0 to 2; Kleinunternehmer = 0 is the default.
 */
namespace LORVAREL.Core.Values.Tax
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true, Feature = "MembersOnly")]
    public enum UStKategorie
    {
        Kleinunternehmer,
        Voll,
        Reduziert,
    }
}
