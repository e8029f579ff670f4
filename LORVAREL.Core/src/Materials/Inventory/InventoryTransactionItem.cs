/*
 * Immutable flat description of one model line in a transaction: model ID, kind, category, names,
 * code and unit, plus the quantity and two notes.
 */
namespace LORVAREL.Core.Materials.Inventory
{
    public class InventoryTransactionItem
    {
        public int ModelId { get; }
        public string ItemKind { get; }
        public string Category { get; }
        public string NameInternal { get; }
        public string ModelCode { get; }
        public string Unit { get; }
        public decimal Quantity { get; }

        public string EmployerNote { get; }
        public string EmployeeNote { get; }

        /// <summary>
        /// The employerNotes argument is stored as EmployerNote.
        /// </summary>
        public InventoryTransactionItem(int modelId, string itemKind, string category, string nameInternal, string modelCode, string unit, decimal quantity, string employerNotes, string employeeNote)
        {
            ModelId = modelId;
            ItemKind = itemKind;
            Category = category;
            NameInternal = nameInternal;
            ModelCode = modelCode;
            Unit = unit;
            Quantity = quantity;
            EmployerNote = employerNotes;
            EmployeeNote = employeeNote;
        }
    }
}
