/*
 * SQLite row for one entry of an assignment's packing list. Four From factories build it from an
 * inventory transaction item, a group of such items, a tool, or a manually entered object. Each
 * factory creates a new Guid key, cuts the date to midnight, sets State to None and marks the
 * entry for settlement. Kind and State are enum views over integer columns that SQLite ignores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LORVAREL.Core.Materials.Inventory;
using SQLite;

namespace LORVAREL.Core.Materials.Assignments
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class PackingListItem
    {
        #region From

        /// <summary>
        /// Copies model ID, internal name, code, category, unit and quantity directly from a single
        /// transaction item.
        /// </summary>
        public static PackingListItem From(InventoryTransactionItem item, int user, int assignment, DateTime date)
        {
            return new PackingListItem
            {
                ID = Guid.NewGuid(),
                EmployeeID = user,
                AssignmentID = assignment,
                Date = date.Date,

                ItemID = item.ModelId,
                Name = item.NameInternal,
                Code = item.ModelCode,
                Category = item.Category,
                Kind = PackingItemKind.Transaction,
                Unit = item.Unit,
                Amount = item.Quantity,
                State = PackingListSelection.None,
                IsSelectedForSettlement = true
            };
        }

        /// <summary>
        /// Sums the quantities of the first ModelId group only; items with other ModelIds do not
        /// count. For example, 2 and 3 of model 7 followed by 5 of model 9 give model 7 with Amount
        /// 5. Name, code, category and unit come from that group's first item. An empty sequence
        /// makes First throw InvalidOperationException.
        /// </summary>
        public static PackingListItem From(IEnumerable<InventoryTransactionItem> items, int user, int assignment, DateTime date)
        {
            var first = items.GroupBy(x => x.ModelId).First();
            return new PackingListItem
            {
                ID = Guid.NewGuid(),
                EmployeeID = user,
                AssignmentID = assignment,
                Date = date.Date,

                ItemID = first.First().ModelId,
                Name = first.First().NameInternal,
                Code = first.First().ModelCode,
                Category = first.First().Category,
                Kind = PackingItemKind.Transaction,
                Unit = first.First().Unit,
                Amount = first.Sum(x => x.Quantity),
                State = PackingListSelection.None,
                IsSelectedForSettlement = true
            };
        }

        /// <summary>
        /// Tools have no unit or quantity, so Unit stays null and Amount stays 0. Category takes
        /// the tool kind's name.
        /// </summary>
        public static PackingListItem From(MachinaTool item, int user, int assignment, DateTime date)
        {
            return new PackingListItem
            {
                ID = Guid.NewGuid(),
                EmployeeID = user,
                AssignmentID = assignment,
                Date = date.Date,

                ItemID = item.ID,
                Name = item.Name,
                Code = item.Code,
                Category = item.Kind.Name,
                Kind = PackingItemKind.Tool,
                State = PackingListSelection.None,
                IsSelectedForSettlement = true
            };
        }

        /// <summary>
        /// Manual objects have no model ID, so ItemID is -1. Code holds the numeric value of
        /// ObjectSource as text: a source with value 2 gives "2".
        /// </summary>
        public static PackingListItem From(ManualInventoryMachinaObject item, int user, int assignment, DateTime date)
        {
            return new PackingListItem
            {
                ID = Guid.NewGuid(),
                EmployeeID = user,
                AssignmentID = assignment,
                Date = date.Date,

                ItemID = -1,
                Name = item.Name,
                Code = ((int)item.ObjectSource).ToString(),
                Category = item.SourceString,
                Kind = PackingItemKind.ManualTool,
                State = PackingListSelection.None,
                IsSelectedForSettlement = true,
            };
        }

        #endregion

        /// <summary>
        /// The factories assign a new Guid here. The parameterless constructor leaves it for the
        /// caller to set.
        /// </summary>
        [PrimaryKey] public Guid ID { get; set; }

        public int EmployeeID { get; set; }

        public bool FromUser { get; set; }

        public int AssignmentID { get; set; }

        public DateTime Date { get; set; }

        public int ItemID { get; set; }

        public string Name { get; set; }

        public string Code { get; set; }

        public string Category { get; set; }

        /// <summary>
        /// KindInt is the stored column. Kind only casts to and from it, so the two never disagree.
        /// </summary>
        public int KindInt { get; set; }

        [Ignore] public PackingItemKind Kind
        {
            get => (PackingItemKind)KindInt;
            set => KindInt = (int)value;
        }

        public string Unit { get; set; }

        public decimal Amount { get; set; }

        /// <summary>
        /// StateInt is the stored column that State casts to and from. The cast does no range
        /// check, so unknown numbers are kept as they are.
        /// </summary>
        public int StateInt { get; set; }

        [Ignore] public PackingListSelection State
        {
            get => (PackingListSelection)StateInt;
            set => StateInt = (int)value;
        }

        /// <summary>
        /// Defaults to true, as every factory also sets.
        /// </summary>
        public bool IsSelectedForSettlement { get; set; } = true;

        public PackingListItem()
        {
        }

        /// <summary>
        /// Returns Name, which is null for an entry created without one.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
