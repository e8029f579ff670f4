/*
 * Describes planned model transactions before they are booked: a model paired with a quantity,
 * named groups of such pairs, and a pairing of one pair with a task.
 */
using System.Collections.Generic;
using LORVAREL.Core.Materials.FlyerDistribution;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Values.FlyerDistribution;

namespace LORVAREL.Core.Materials.Inventory
{
    public class InventoryModelTransactionPreState
    {
        public IInventoryModelBase Model { get; }
        public decimal Quantity { get; }

        public InventoryModelTransactionPreState(IInventoryModelBase model, decimal quantity)
        {
            Model = model;
            Quantity = quantity;
        }
    }

    public class InventoryModelTransactionPreStateGroup
    {
        public int ID { get; }
        public string Name { get; }
        public string Notes { get; }
        /// <summary>
        /// Keeps the list passed to the constructor rather than a copy.
        /// </summary>
        public List<InventoryModelTransactionPreState> PreTransactions { get; }

        public InventoryModelTransactionPreStateGroup(int id, string name, string notes,
            List<InventoryModelTransactionPreState> preTransactions)
        {
            ID = id;
            Name = name;
            Notes = notes;
            PreTransactions = preTransactions;
        }

        /// <summary>
        /// Lets lists and bindings show the group by name.
        /// </summary>
        public override string ToString() => Name;

        /// <summary>
        /// Returns a group with the new ID and a new list holding the same pre-state objects, so
        /// adding to or removing from one list leaves the other unchanged.
        /// </summary>
        public InventoryModelTransactionPreStateGroup Clone4ID(int id)
        {
            return new InventoryModelTransactionPreStateGroup(id, Name, Notes,
                new List<InventoryModelTransactionPreState>(PreTransactions)
                );
        }
    }

    /// <summary>
    /// Pairs a task with one planned model transaction.
    /// </summary>
    public class InventoryModelTransactionPreState4Assignments
    {
        public Posten Task { get; }
        public InventoryModelTransactionPreState Transaction { get; }

        public InventoryModelTransactionPreState4Assignments(Posten task, 
            InventoryModelTransactionPreState transaction)
        {
            Task = task;
            Transaction = transaction;
        }
    }
}
