/*
 * Immutable supplier record holding an ID, name and notes set by the constructor.
 */
namespace LORVAREL.Core.Materials.Inventory
{
    public class InventorySupplier : IInventorySupplier
    {
        public int ID { get; }
        public string Name { get; }
        public string Notes { get; }

        public InventorySupplier(int iD, string name, string notes)
        {
            ID = iD;
            Name = name;
            Notes = notes;
        }
    }
}
