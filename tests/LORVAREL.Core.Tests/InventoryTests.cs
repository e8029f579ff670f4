using LORVAREL.Core.Connection;
using LORVAREL.Core.Materials.Inventory;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Values;
using Stubs;
using Xunit;

namespace LORVAREL.Core.Tests
{
    [Collection("Server")]
    public class InventoryTests : IDisposable
    {
        readonly LorvarelServer server = LorvarelServer.Start();

        public void Dispose() => server.Stop();

        [Fact]
        public async Task ToolsAreReadWithTheirKindAndState()
        {
            await TestServer.Login(server);
            var tool = (await LORVARELConnection.GetTools()).Single(t => t.ID == 41);
            Assert.Equal(("M-041", new ToolKind(3, "Heckenschere", "HS", ToolCategory.Machinery), "Stihl HSA 66", ToolMaintenanceState.Active, "Messer geschliffen", "Akku 2 Stück"),
                (tool.Code, tool.Kind, tool.Name, tool.State, tool.StateNotes, tool.Notes));

            var extended = await LORVARELConnection.GetToolsExtended(new ArtikelListe(new Artikel[0]));
            Assert.Equal(new[] { (41, 2, ToolMaintenanceState.Active), (42, 0, ToolMaintenanceState.Damaged) }, extended.Select(t => (t.ID, t.AssociatedArticles.Count(), t.State)));
            Assert.Equal(("V-007", "HB-LV 7", 7), (extended[1].Code, extended[1].Name, extended[1].Kind.ID));
        }

        [Fact]
        public async Task InventoryModelsGroupsSuppliersAndSupplies()
        {
            await TestServer.Login(server);
            var models = await LORVARELConnection.GetInventoryModels();
            Assert.Equal(new[] { ("Rasendünger 10 kg", "RD-10", "Sack"), ("Spaten", "SP-1", "Stück") }, models.Select(m => (m.NameInternal, m.ModelCode, m.Unit)));

            var (template, group) = Assert.Single(await LORVARELConnection.GetInventory_ArticleGroups(id => models.Single(m => m.ID == id)));
            Assert.Equal((5, "Rasenpflege"), (template, group.Name));
            Assert.Equal(new[] { ("RD-10", 2.5m), ("SP-1", 1m) }, group.PreTransactions.Select(p => (((InventoryModelBase)p.Model).ModelCode, p.Quantity)));

            Assert.Equal("Gartenbedarf Nord", Assert.Single(await LORVARELConnection.GetInventorySupplier()).Name);
            var supply = Assert.Single(await LORVARELConnection.GetInventorySupplyList());
            Assert.Equal((1, 1, Money.FromDecimal(18.90m), 3, true), (supply.Model, supply.Supplier, supply.PricePerItem, supply.ExpectedDaysToDeliver, supply.IsDelivery));
        }

        [Fact]
        public async Task TransactionsAndCreationsLoadFromTheLastID()
        {
            await TestServer.Login(server);
            Assert.Equal(new[] { 1, 2 }, (await LORVARELConnection.GetInventoryModelTransactions(0)).Select(t => t.ID));
            var later = Assert.Single(await LORVARELConnection.GetInventoryModelTransactions(1));
            Assert.Equal((1, -2.5m, 900, 27, 1), (later.Model, later.Quantity, later.Assignment, later.Employee, later.ReferenceTA));

            var creation = Assert.Single(await LORVARELConnection.GetInventoryItemCreationsInfos(0));
            Assert.Equal((2, 1, 36, new DateTime(2024, 4, 1, 10, 0, 0)), (creation.Model, creation.Transaction, creation.AfA_MonthCount, creation.PurchaseDate));
            Assert.Empty(await LORVARELConnection.GetInventoryItemCreationsInfos(1));
        }

        static InventoryItemTransaction At(int id, int days, decimal quantity)
            => new InventoryItemTransaction(id, new DateTimeOffset(DateTime.Today.AddDays(days)), 1, quantity, null, 12, "", 1, null);

        static decimal Expected(decimal start, IEnumerable<InventoryItemTransaction> all, DateTimeOffset time)
            => start + all.Where(t => t.Time <= time).Sum(t => t.Quantity);

        // The cached cursor at today must give the same quantities as summing from the start, however
        // the transactions arrive.
        [Fact]
        public void CachedQuantitiesMatchTheRunningSum()
        {
            var shuffled = new[] { At(1, 3, 5), At(2, -4, 10), At(3, 0, -2), At(4, -9, 7), At(5, 8, -1), At(6, -1, -3), At(7, -4, 1) };
            var item = new InventoryItem(1, 1, Money.Zero, 20, 1, -1, DateTime.Today, 0, Money.Zero, null);
            foreach (var t in shuffled)
                item.AddTransaction(t);
            var batch = Enumerable.Range(10, 12).Select(i => At(i, i - 16, i)).ToList();
            item.AddTransactions_Sorted(batch);
            var all = shuffled.Concat(batch).ToList();

            for (int day = -12; day <= 10; day++)
            {
                var time = new DateTimeOffset(DateTime.Today.AddDays(day));
                Assert.Equal(Expected(20, all, time), item.QuantityUntil(time));
            }
            Assert.Equal(Expected(20, all, DateTimeOffset.Now), item.Quantity);
            Assert.Equal(all.OrderBy(t => t.Time).ThenBy(t => t.ID).Select(t => t.ID), item.Transactions.Select(t => t.ID));

            var list = new CachedTransactionList<InventoryItemTransaction>(0, InventoryItemTransaction.Comparer);
            list.AddTransactions_Sorted(new[] { At(1, -2, 4), At(2, 2, 6) });
            var copy = list.Clone();
            copy.AddTransaction(At(3, -1, 100));
            Assert.Equal((4m, 10m, 104m), (list.Quantity, list.QuantityUntilInfinity(), copy.Quantity));
        }
    }
}
