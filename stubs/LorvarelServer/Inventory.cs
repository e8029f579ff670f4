// Part of the stand-in server (see LorvarelServer.cs): tools and inventory. The library
// only reads them, so everything comes from the data file.
namespace Stubs
{
	public sealed partial class Data
	{
		public List<Tool> Tools { get; set; } = new List<Tool>();
		public List<InventoryModel> InventoryModels { get; set; } = new List<InventoryModel>();
		public List<InventoryGroup> InventoryGroups { get; set; } = new List<InventoryGroup>();
		public List<InventorySupplier> InventorySuppliers { get; set; } = new List<InventorySupplier>();
		public List<InventorySupply> InventorySupplies { get; set; } = new List<InventorySupply>();
		public List<InventoryTransaction> InventoryTransactions { get; set; } = new List<InventoryTransaction>();
		public List<InventoryCreation> InventoryCreations { get; set; } = new List<InventoryCreation>();
	}

	public sealed class Tool
	{
		public int Id { get; set; }
		public string Code { get; set; }
		public int KindId { get; set; }
		public string KindName { get; set; }
		public string KindCode { get; set; }
		/// <summary>A ToolCategory name.</summary>
		public string Category { get; set; }
		public string Name { get; set; }
		/// <summary>A ToolMaintenanceState name.</summary>
		public string State { get; set; }
		public string StateNotes { get; set; }
		public string Notes { get; set; }
		public string Purchased { get; set; }
		public decimal Price { get; set; }
		public decimal Insurance { get; set; }
		public decimal Savings { get; set; }
		public int Office { get; set; }
		/// <summary>Article IDs, e.g. "101,102".</summary>
		public string Articles { get; set; }
	}

	public sealed class InventoryModel
	{
		public int Id { get; set; }
		public string ItemKind { get; set; }
		public string Category { get; set; }
		public string NameInternal { get; set; }
		public string ModelCode { get; set; }
		public string Unit { get; set; }
		public string Note { get; set; }
		public string EmployeeNote { get; set; }
		public int AfaMonths { get; set; }
	}

	public sealed class InventoryGroup
	{
		public int Template { get; set; }
		public int Id { get; set; }
		public string Name { get; set; }
		public string Notes { get; set; }
		/// <summary>Pairs "model,quantity,model,quantity...".</summary>
		public string Models { get; set; }
	}

	public sealed class InventorySupplier
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string Notes { get; set; }
	}

	public sealed class InventorySupply
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public int Model { get; set; }
		public int Supplier { get; set; }
		public decimal Price { get; set; }
		public int Days { get; set; }
		public bool Delivery { get; set; }
	}

	public sealed class InventoryTransaction
	{
		public int Id { get; set; }
		public string Time { get; set; }
		public int Model { get; set; }
		public decimal Quantity { get; set; }
		public int? Assignment { get; set; }
		public int Employee { get; set; }
		public int? Undo { get; set; }
		public int? Reference { get; set; }
	}

	public sealed class InventoryCreation
	{
		public int Id { get; set; }
		public int Model { get; set; }
		public int Transaction { get; set; }
		public decimal Price { get; set; }
		public int AfaMonths { get; set; }
		public decimal Value { get; set; }
		public string Purchased { get; set; }
	}

	public partial class LorvarelServer
	{
		// 10 fields: id, code, kind (id, name, code, category), name, state, state notes, notes.
		[Command("getMacObjS")]
		Reply GetTools(Request r) => Reply.List(Data.Tools, t => new object[] { t.Id, t.Code, t.KindId, t.KindName, t.KindCode, t.Category, t.Name, t.State, t.StateNotes, t.Notes });

		// 13 fields: id, code, kind id, name, state, state notes, notes, purchased, price, insurance,
		// savings, office, article IDs.
		[Command("getMacObj")]
		Reply GetToolsExtended(Request r) => Reply.List(Data.Tools, t => new object[] { t.Id, t.Code, t.KindId, t.Name, t.State, t.StateNotes, t.Notes, t.Purchased, t.Price, t.Insurance, t.Savings, t.Office, t.Articles });

		[Command("getIATGrp")]
		Reply GetInventoryGroups(Request r) => Reply.List(Data.InventoryGroups, g => new object[] { g.Template, g.Id, g.Name, g.Notes, g.Models });

		// 9 fields: id, 7 texts, AfA months.
		[Command("getIMod")]
		Reply GetInventoryModels(Request r) => Reply.List(Data.InventoryModels, m => new object[] { m.Id, m.ItemKind, m.Category, m.NameInternal, m.ModelCode, m.Unit, m.Note, m.EmployeeNote, m.AfaMonths });

		[Command("getISpler")]
		Reply GetInventorySuppliers(Request r) => Reply.List(Data.InventorySuppliers, s => new object[] { s.Id, s.Name, s.Notes });

		[Command("getISplLst")]
		Reply GetInventorySupplies(Request r) => Reply.List(Data.InventorySupplies, s => new object[] { s.Id, s.Name, s.Model, s.Supplier, s.Price, s.Days, s.Delivery });

		// Transactions with an ID above the one given.
		[Command("getIMTrans")]
		Reply GetInventoryTransactions(Request r) => Reply.List(Data.InventoryTransactions.Where(t => t.Id > int.Parse(r.Arg(0))), t => new object[] { t.Id, t.Time, t.Model, t.Quantity, t.Assignment, t.Employee, t.Undo, t.Reference });

		// Creation records with an ID above the one given.
		[Command("getIICre")]
		Reply GetInventoryCreations(Request r) => Reply.List(Data.InventoryCreations.Where(c => c.Id > int.Parse(r.Arg(0))), c => new object[] { c.Id, c.Model, c.Transaction, c.Price, c.AfaMonths, c.Value, c.Purchased });
	}
}
