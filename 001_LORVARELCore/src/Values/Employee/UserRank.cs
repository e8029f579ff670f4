namespace LORVAREL.Core.Values.Employee
{
    /// <summary>
    /// The numbers rise from VOID to IT. VOID is 0, so an unset rank is VOID.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true, Feature = "MembersOnly")]
    public enum UserRank
    {
        VOID = 0,
        Gast = 1,
        Gartenpfleger = 2,  
        Repräsentant = 3,
        Regionalgeschäftsführer = 4,
        Geschäftsleitung = 5,
        Admin = 6,
        IT = 7
    }
}
