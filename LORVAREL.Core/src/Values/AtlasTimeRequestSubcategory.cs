/*
 * Subcategories sit in blocks of hundreds, and integer division by 100 gives the matching
 * AtlasTimeRequestCategory value: Fuel = 103 gives 1, Assignment; Training = 206 gives 2, Other;
 * Flyer = 301 gives 3, Flyer.
 */
namespace LORVAREL.Core.Values
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true, Feature = "MembersOnly")]
    public enum AtlasTimeRequestSubcategory
    {
        WorkForCustomer = 0,
        DisposalForCustomer = 1,
        FetchForCustomer = 2,

        /// <summary>
        /// New members must stay inside their block or the division by 100 maps them wrongly.
        /// </summary>
        RideToAssignment = 100,
        RideFromAssignment = 101,
        PackingForAssignment = 102,
        Fuel = 103,
        PersonalSafetyGear = 104,

        RequestByExecutive = 200,
        Maintenance = 201,
        Meeting = 202,
        PersonalMatter = 203,
        Administration = 204,
        Other = 205,
        Training = 206,

        WorkForDistributor = 300,
        Flyer = 301
    }
}
