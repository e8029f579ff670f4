using LORVAREL.Core.Materials.Customer;
using LORVAREL.Core.Materials.Office;
using System.Collections.Generic;

namespace LORVAREL.Core.Materials.Customer
{
    /// <summary>
    /// Datenstruktur die die Rechnungsposten an einen bestimmten Kunden verwaltet
    /// </summary>
    public partial class Kundenabrechnungsliste : List<Posten>
    {
        public IKunde Kunde { get; private set; }

        /// <summary>
        /// Binds the list to the customer whose Rechnungsposten it holds.
        /// </summary>
        public void KundeZuweisen(IKunde kunde)
        {
            Kunde = kunde;
        }
    }
}
