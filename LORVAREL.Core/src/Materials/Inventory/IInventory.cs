using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Employee;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace LORVAREL.Core.Materials.Inventory
{
	/// <summary>
	/// A way to obtain an item: the supplier, the model, the price and the delivery time.
	/// </summary>
	public interface IInventoryItemSupply
	{
		int ID { get; }
		string Name { get; }
		int Supplier { get; }
		int Model { get; }
		/// <summary>
		/// Given in days.
		/// </summary>
		int ExpectedDaysToDeliver { get; }
		Money PricePerItem { get; }

		/// <summary>
		/// If true, there is a simple manual entry being required in the inventory.
		/// If false, the delivery notice is performed by a machine / simple data insert 
		/// and does not have to be planned during the scheduling of the assignment. 
		/// (If it is not then received .. offer the chance to not drive everything out)
		/// </summary>
		bool IsDelivery { get; }
	}

	/// <summary>
	/// A supplier of inventory items.
	/// </summary>
	public interface IInventorySupplier
	{
		int ID { get; }
		string Name { get; }
		string Notes { get; }
	}

	/// <summary>
	/// Material or item which will be taken from the inventory.
	/// </summary>
	public interface IInventoryModelBase
	{
		int ID { get; }

		/// <summary>
		/// Editorial name of the material, if any. Typically <see cref="ModelCode"/> does the job. 
		/// In WPF this should be displayed as a ToolTip-String on availability, and other widgets 
		/// that are not available for yet unavailable ones.
		/// </summary>
		string NameInternal { get; }

		/// <summary>
		/// Name of the type of item. Can be freely monomorphized. Defines the general kind of the category. Should go onto modern UI pieces behind the label.
		/// </summary>
		string ItemKind { get; }

		/// <summary>
		/// Category is separate from ItemKind.
		/// </summary>
		string Category { get; }

		/// <summary>
		/// For administrations. Ideally all letters, or at least no number or dash at the beginning.
		/// </summary>
		string ModelCode { get; }

		string Unit { get; }

		/// <summary>
		/// Text value to be displayed behind the unit on the system
		/// </summary>
		string Note { get; }

		string EmployeeNote { get; }

		/// <summary>
		/// The default depreciation period, given in months.
		/// </summary>
		int DefaultAFA_MonthCount { get; }

		/// <summary>
		/// Lists the supply routes for this item.
		/// </summary>
		List<IInventoryItemSupply> SupplyRouts { get; }

		CachedTransactionList<InventoryModelTransaction> Transactions { get; }
	}

	/// <summary>
	/// Any object identified by an int id.
	/// </summary>
	public interface IIDObject
	{
		int ID { get; }
	}

	/// <summary>
	/// A tool tracked with its maintenance state and associated articles.
	/// </summary>
	public interface ITool
	{
		int ID { get; }

		string Code { get; }
		ToolKind Kind { get; }
		string Name { get; }

		ToolMaintenanceState State { get; }
		string StateNotes { get; }

		string Notes { get; }
		/// <summary>
		/// Returns the articles associated with this tool.
		/// </summary>
		IEnumerable<LORVAREL.Core.Materials.Office.IArtikel> AssociatedArticles { get; }
	}

	[Obfuscation( ApplyToMembers = true, Exclude = true, Feature = "MembersOnly" )]
	public enum ManualInventoryMachinaObjectSourceCategory
	{
		/// <summary>
		/// No collect or delivery.
		/// </summary>
		LOCAL,

		/// <summary>
		/// There is a time within the day when the vehicle has to make its way to some tool
		/// because it will be needed locally at the office.
		/// </summary>
		COLLECT,

		/// <summary>
		/// There is a time where the vehicle has to pick up a certain item.
		/// Deliveries for customers in the field have to go directly to the customer field. 
		/// Deliveries for employees can also go to the office.
		/// </summary>
		DELIVERY,
	}

	[Obfuscation( ApplyToMembers = true, Exclude = true, Feature = "MembersOnly" )]
	public enum ToolCategory
	{
		/// <summary>
		/// Values are implicit, starting at Vehicle = 0.
		/// </summary>
		Vehicle,
		Machinery,
		NonMachinery,
	}

	[Obfuscation( ApplyToMembers = true, Exclude = true, Feature = "MembersOnly" )]
	public enum ToolMaintenanceState
	{
		/// <summary>
		/// Values are implicit, starting at Active = 0.
		/// </summary>
		Active,
		Damaged,
		Inactive,
	}

	/// <summary>
	/// A quantity change at a point in time. Quantity is a decimal, so it can be fractional.
	/// </summary>
	public interface IQuantityTransaction
	{
		decimal Quantity { get; }
		DateTimeOffset Time { get; }
	}
}
