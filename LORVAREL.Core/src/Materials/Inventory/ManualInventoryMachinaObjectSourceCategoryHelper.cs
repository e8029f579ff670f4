/*
 * Turns the three source categories for manual inventory objects into German labels and
 * descriptions, and lists them in a fixed order.
 */
namespace LORVAREL.Core.Materials.Inventory
{
    public static class ManualInventoryMachinaObjectSourceCategoryHelper
    {
        /// <summary>
        /// Gives a short German label for each category: on site, pick-up or delivery.
        /// </summary>
        public static string Display(this ManualInventoryMachinaObjectSourceCategory category)
        {
            switch (category)
            {
                case ManualInventoryMachinaObjectSourceCategory.LOCAL:
                    return "Standort";
                case ManualInventoryMachinaObjectSourceCategory.COLLECT:
                    return "Abholung";
                case ManualInventoryMachinaObjectSourceCategory.DELIVERY:
                    return "Lieferung";
                // Unknown values get an empty string instead of an exception.
                default:
                    return "";
            }
        }

        /// <summary>
        /// Gives a one-sentence German description of where the objects come from for each
        /// category.
        /// </summary>
        public static string DisplayDescription(this ManualInventoryMachinaObjectSourceCategory category)
        {
            switch (category)
            {
                case ManualInventoryMachinaObjectSourceCategory.LOCAL:
                    return "Objekte sind im Standortlager/-büro vorhanden.";
                case ManualInventoryMachinaObjectSourceCategory.COLLECT:
                    return "Abholung der Objekte durch Mitarbeiter bei Dritten.";
                case ManualInventoryMachinaObjectSourceCategory.DELIVERY:
                    return "Lieferung der Objekte durch Dritte zum Kunden.";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Fixed order LOCAL, COLLECT, DELIVERY, for filling choice lists.
        /// </summary>
        public static ManualInventoryMachinaObjectSourceCategory[] All { get; } = new ManualInventoryMachinaObjectSourceCategory[] { ManualInventoryMachinaObjectSourceCategory.LOCAL, ManualInventoryMachinaObjectSourceCategory.COLLECT, ManualInventoryMachinaObjectSourceCategory.DELIVERY };

    }
}
