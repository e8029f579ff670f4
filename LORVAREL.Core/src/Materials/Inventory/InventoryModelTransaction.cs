/*
 * Immutable record of one quantity change of an inventory model in a storage, with employee,
 * target, an optional assignment, optional links to a referenced or undo transaction, an
 * undo-applied flag and an optional return quantity. Ordering works as for item transactions: by
 * Time, with ties broken by ID, through CompareTo, the static Compare and the shared Comparer.
 * This is the Comparer passed to CachedTransactionList.
 */
using System;
using System.Collections.Generic;

namespace LORVAREL.Core.Materials.Inventory
{
    public class InventoryModelTransaction : IQuantityTransaction, IIDObject, IComparable<InventoryModelTransaction>
    {
        public int ID { get; }
        public int Storage { get; }
        public string Target { get; }
        public int Model { get; }
        public decimal Quantity { get; }
        public DateTimeOffset Time { get; }
        public int? Assignment { get; }
        public int Employee { get; }
        public int? ReferenceTA { get; }
        public int? UndoTA { get; }
        /// <summary>
        /// Prefers ReferenceTA; UndoTA is used only when ReferenceTA is null. Example: ReferenceTA
        /// null and UndoTA 12 gives 12.
        /// </summary>
        public int? ConnectedToTA => ReferenceTA ?? UndoTA;
        public bool IsUndoApplied { get; }
        public decimal? ReturnQuantity { get; }

        /// <summary>
        /// Different IDs at equal times never compare equal.
        /// </summary>
        public int CompareTo(InventoryModelTransaction other)
        {
            var c = Time.CompareTo(other.Time);
            if (c == 0)
            {
                if (ID < other.ID)
                    c = -1;
                else if (ID > other.ID)
                    c = +1;
            }
            return c;
        }

        /// <summary>
        /// Static form of the same ordering, used to build Comparer; both arguments must be
        /// non-null.
        /// </summary>
        public static int Compare(InventoryModelTransaction a, InventoryModelTransaction b)
        {
            var c = a.Time.CompareTo(b.Time);
            if (c == 0)
            {
                if (a.ID < b.ID)
                    c = -1;
                else if (a.ID > b.ID)
                    c = +1;
            }
            return c;
        }

        /// <summary>
        /// undoTA comes before refTA here, the reverse of the property order, so callers must pass
        /// them in this order.
        /// </summary>
        public InventoryModelTransaction(int id, DateTimeOffset time, int model, decimal quantity, int? assignment, int employee, int? undoTA, int? refTA, string target, int storage, bool undoApplied, decimal? returnQuantity)
        {
            ID = id;
            Storage = storage;
            Model = model;
            Quantity = quantity;
            Time = time;
            Assignment = assignment;
            Employee = employee;
            Target = target;
            UndoTA = undoTA;
            ReferenceTA = refTA;
            IsUndoApplied = undoApplied;
            ReturnQuantity = returnQuantity;
        }

        /// <summary>
        /// Built once from Compare and shared by all callers.
        /// </summary>
        public static IComparer<InventoryModelTransaction> Comparer { get; } = Comparer<InventoryModelTransaction>.Create(Compare);
    }
}
