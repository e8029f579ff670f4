namespace LORVAREL.Core.Materials.Assignments
{
    using System.Collections.Generic;
    using System.Linq;
    using LORVAREL.Core.Materials.Customer;
    using LORVAREL.Core.Values;

    /// <summary>
    /// Erledigte Aufträge, etwa die eines Kunden oder Mitarbeiters.
    /// </summary>
    public class ErledigterAuftragListe : List<IAuftragEinfach>
    {
        public ErledigterAuftragListe()
        {
        }

        public ErledigterAuftragListe(IEnumerable<IAuftragEinfach> aufträge) : base(aufträge)
        {
        }

        /// <summary>
        /// A new list with only the orders of the given customer.
        /// </summary>
        public static ErledigterAuftragListe ForSingelCustomer(Kundennummer kundennummer, ErledigterAuftragListe eal)
            => new ErledigterAuftragListe(eal.Where(x => x.Kunde.Kundennummer == kundennummer));
    }
}
