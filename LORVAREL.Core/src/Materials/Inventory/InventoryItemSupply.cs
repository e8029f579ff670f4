/*
 * Immutable description of one way to obtain an inventory item: name, supplier and model IDs,
 * price per item, expected days to deliver and a delivery flag.
 */
using LORVAREL.Core.Values;

namespace LORVAREL.Core.Materials.Inventory
{
    public class InventoryItemSupply : IInventoryItemSupply
    {
        public int ID { get; }
        public string Name { get; }
        public int Supplier { get; }
        public int Model { get; }
        public Money PricePerItem { get; }
        public int ExpectedDaysToDeliver { get; }
        public bool IsDelivery { get; }


        /// <summary>
        /// Values are stored as given, without checks.
        /// </summary>
        public InventoryItemSupply(int id, string name, int supplier, 
            int model, Money pricePerItem, int expectedDaysToDeliver, bool isDelivery)
        {
            ID = id;
            Name = name;
            Supplier = supplier;
            Model = model;
            PricePerItem = pricePerItem;
            ExpectedDaysToDeliver = expectedDaysToDeliver;
            IsDelivery = isDelivery;
        }
    }
}
