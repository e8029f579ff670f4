using LORVAREL.Core.Materials.Customer;

namespace LORVAREL.Core.Materials.Customer
{
    /// <summary>
    /// Datenstruktur die die Rechnungsposten an einen bestimmten Kunden verwaltet
    /// </summary>
    public partial class Kundenabrechnungsliste
    {
    }
}
