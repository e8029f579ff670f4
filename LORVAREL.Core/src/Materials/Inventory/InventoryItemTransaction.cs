/*
 * Immutable record of one quantity change of an item in a storage, with time, employee, target, an
 * optional assignment and an optional link to a model transaction. Transactions are ordered by
 * Time, and ties are broken by ID, so two transactions with different IDs never compare equal.
 * CompareTo and the static Compare, with the Comparer built from it, apply the same rule, which
 * gives the total order that a sorted CachedTransactionList needs.
 */
using System;
using System.Collections.Generic;

namespace LORVAREL.Core.Materials.Inventory
{
    public class InventoryItemTransaction : IQuantityTransaction, IIDObject, IComparable<InventoryItemTransaction>
    {
        public int ID { get; }
        public int Storage { get; }
        public string Target { get; }
        public int Item { get; }
        public decimal Quantity { get; }
        public DateTimeOffset Time { get; }
        public int? Assignment { get; }
        public int Employee { get; }
        public int? ModelTransaction { get; }

        /// <summary>
        /// Example: equal times, IDs 3 and 7, gives -1; only equal time and equal ID give 0.
        /// </summary>
        public int CompareTo(InventoryItemTransaction other)
        {
            var c = Time.CompareTo(other.Time);
            if (c == 0)
            {
                if(ID < other.ID)
                    c = -1;
                else if(ID > other.ID)
                    c = +1;
            }
            return c;
        }

        /// <summary>
        /// Same rule as CompareTo, as a static function for building comparers; both arguments must
        /// be non-null.
        /// </summary>
        public static int Compare(InventoryItemTransaction a, InventoryItemTransaction b)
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

        public InventoryItemTransaction(int id, DateTimeOffset time, int item, 
            decimal quantity, int? assignment, int employee, string target,
            int storage, int? modelTransaction)
        {
            ID = id;
            Storage = storage;
            Item = item;
            Quantity = quantity;
            Time = time;
            Assignment = assignment;
            Employee = employee;
            Target = target;
            ModelTransaction = modelTransaction;
        }

        /// <summary>
        /// Built once from Compare and shared by all callers.
        /// </summary>
        public static IComparer<InventoryItemTransaction> Comparer { get; } = Comparer<InventoryItemTransaction>.Create(Compare);
    }
}
