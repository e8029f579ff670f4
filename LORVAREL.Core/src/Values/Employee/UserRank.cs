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
        IT = 7,

        // Names the rank gates compare against. Each shares the value of the rank it stands for,
        // so the login text may carry either name; ToString keeps the first name above.
        user = Gartenpfleger,
        Mitarbeiter = Gartenpfleger,
        Advanced = Repräsentant,
        Buero = Repräsentant,
        Sekretär = Repräsentant,
        Mitarbeiterführend = Regionalgeschäftsführer,
        SG_LL = Regionalgeschäftsführer
    }
}
