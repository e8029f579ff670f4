/*
 * Immutable description of an inventory model (kind, category, internal name, code, unit, notes,
 * supply routes and a default month count) that also owns the model's transaction history.
 */
using System.Collections.Generic;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;

namespace LORVAREL.Core.Materials.Inventory
{
    public class InventoryModelBase : IInventoryModelBase
    {
        public int ID { get; }
        public int DefaultAFA_MonthCount { get; }
        public string ItemKind { get; }
        public string Category { get; }
        public string NameInternal { get; }
        public string ModelCode { get; }
        public string Unit { get; }
        public string Note { get; }
        public string EmployeeNote { get; }
        /// <summary>
        /// Keeps the list passed to the constructor rather than a copy.
        /// </summary>
        public List<IInventoryItemSupply> SupplyRouts { get; }
        public CachedTransactionList<InventoryModelTransaction> Transactions { get; }

        public InventoryModelBase(int iD, int defaultAFA_MonthCount, string itemKind, string category, string nameInternal, string modelCode, string unit, string note, string employeeNote, List<IInventoryItemSupply> supplyRouts)
        {
            ID = iD;
            DefaultAFA_MonthCount = defaultAFA_MonthCount;
            ItemKind = itemKind;
            Category = category;
            NameInternal = nameInternal;
            ModelCode = modelCode;
            Note = note;
            EmployeeNote = employeeNote;
            SupplyRouts = supplyRouts;
            // Starts at zero and is ordered by time and then ID, so the stock shown is purely the
            // sum of added transactions.
            Transactions = new CachedTransactionList<InventoryModelTransaction>(decimal.Zero, InventoryModelTransaction.Comparer);
            Unit = unit;
        }
    }
}
