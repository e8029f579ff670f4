namespace LORVAREL.Core.Materials.Assignments
{
    using LORVAREL.Core.Materials.Customer;
    using LORVAREL.Core.Values;

    /// <summary>
    /// Holds no members.
    /// </summary>
    public class ErledigterAuftragListe
    {
    }
}
