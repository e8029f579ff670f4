/*
 * Tests how assignments are created, listed, templated, linked into teams, changed in state,
 * checked for coupons, packed and settled, against a TestServer that is disposed after each test.
 * Create builds the same creation details every time: a fixed customer, description, one inventory
 * item, one manual machine and notes, starting on Day at the given hour for three hours. The
 * server creates one assignment per employee. Model logs in, creates the assignments and wraps the
 * first in an AssignmentModel. That model has a DispatchProxy database that records calls, plus
 * incomplete work and working times already loaded. The settlement and upload tests work from it.
 * Results are read back through LORVARELConnection or straight from test.Server.Data.
 */
using System.Reflection;
using LORVAREL.Core.Connection;
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Materials.Assignments;
using LORVAREL.Core.Materials.Customer;
using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Materials.Inventory;
using LORVAREL.Core.Materials.Media;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Model;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Assignments;
using LORVAREL.Core.Values.Employee;
using LORVAREL.Core.Values.Office;
using LORVAREL.Core.Values.Tax;
using Xunit;

namespace LORVAREL.Core.Tests
{
    [Collection("Server")]
    public class AssignmentTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of this class for each test, so each test gets its own
        /// server, disposed in Dispose.
        /// </summary>
        readonly TestServer test = new TestServer();
        /// <summary>
        /// Every created assignment starts on this day; the listing queries use the window from Day
        /// to Day plus one day.
        /// </summary>
        static readonly DateTime Day = DateTime.Today.AddDays(3);
        // The settlement books its work on the global article 2 ("Arbeitszeit").
        static readonly ArtikelListe Articles = new ArtikelListe(new[] { new Artikel(2, "AZ", "Arbeitszeit", "Arbeitszeit", Converter.GeldwertIntervallListeFromString("2020-01-01,40"),
            "Std.", UStKategorie.Voll, true, Tariff.Junior, ArtikelKategorie.None, null, true, false) });

        public void Dispose() => test.Dispose();

        /// <summary>
        /// These factories are handed to the connection to turn the numbers the server returns into
        /// objects; the names stay empty.
        /// </summary>
        static IMitarbeiterEinfach Employee(Mitarbeiternummer n) => new MitarbeiterEinfach(n, false, "", "");
        static IKundeEinfach Customer(Kundennummer k) => new KundeEinfach(k, "", "", "", "", "", "");

        /// <summary>
        /// Each employee number n gets an arrival fee of 15 + n and a refund of 5, so employee 27
        /// gets 42. The end is startHour + 3, so a start at 8 ends at 11, which is 180 minutes. The
        /// checklist's vertical tab separates two entries and has to round-trip unchanged.
        /// </summary>
        static AssignmentCreationDetails Details(int[] employees, int startHour, IReadOnlyCollection<int> machines = null, bool force = false, Tariff tariff = Tariff.Junior) => new AssignmentCreationDetails(
            SubBusinessLine.LORVAREL,
            employees.Select(n => new AssignmentCreationEmplyoeeDetails(new MitarbeiterEinfach(Mitarbeiternummer.FromNumber(n), false, "M", "N" + n), false, tariff,
                Money.FromDecimal(15 + n), Money.FromDecimal(5), Money.Zero, "Leiter " + n)).ToList(),
            new Customer(null) { Kundennummer = Kundennummer.Parse("10001"), Name = new NameTuple("Helga", "Paulsen", AnredeEnum.Frau, "") },
            "Hecke schneiden", Day, TimeSpan.FromHours(startHour), Day, TimeSpan.FromHours(startHour + 3), null, null,
            new List<Tuple<int, decimal>> { Tuple.Create(1, 2.5m) }, machines, new List<ManualInventoryMachinaObject> { new("Häcksler", "Nachbar", ManualInventoryMachinaObjectSourceCategory.LOCAL, "leihen") },
            "Tor hinten", "Chefnotiz", "Hecke\vRasen", force);

        /// <summary>
        /// Always creates at the Geschäftsleitung rank; the result holds one IAuftrag per employee,
        /// in the order the employees were given.
        /// </summary>
        Task<IAuftrag[]> Create(int[] employees, int startHour, IReadOnlyCollection<int> machines = null, bool force = false, Tariff tariff = Tariff.Junior)
            => LORVARELConnection.CreateAssignment(UserRank.Geschäftsleitung, Details(employees, startHour, machines, force, tariff), Employee, Customer);

        /// <summary>
        /// Fetches the detailed list for the whole rank and picks one assignment by number; Single
        /// throws if that number is missing.
        /// </summary>
        async Task<IAuftragDetailed> Detailed(int id) => (await LORVARELConnection.GetAssignments(Articles, UserRank.Geschäftsleitung)).Single(x => x.Auftragsnummer == id);

        [Fact]
        public async Task CreatedAssignmentIsListedWithCustomerDateAndPrice()
        {
            // Logs in before any connection call; the tests that use the server start this way.
            await test.Login();
            var created = await Create(new[] { 12, 27 }, 8);

            // The end is exclusive for this purpose: the same assignments do not show in the
            // following day's window, as checked at the end.
            var listed = await LORVARELConnection.GetAssignments(Day, Day.AddDays(1));

            Assert.Equal(2, created.Length);
            // The listing returns the two created assignments in creation order.
            Assert.Equal(created.Select(x => x.Auftragsnummer), listed.Select(x => x.Auftragsnummer));
            var a = listed.Single(x => x.Mitarbeiter.Mitarbeiternummer == Mitarbeiternummer.FromNumber(27));
            // 8:00 to 11:00 gives an Arbeitszeit of 180 minutes, and the customer surname comes
            // from the details.
            Assert.Equal(("Paulsen", Day.AddHours(8), Day.AddHours(11), 180), (a.Kunde.Name.Surname, a.Arbeitsdatum, a.Endzeit, a.Arbeitszeit));
            // Anfahrtskosten 42 is 15 + 27 from Details; the refund is the fixed 5.
            Assert.Equal((Money.FromDecimal(42), Money.FromDecimal(5), "Hecke schneiden", "Tor hinten"), (a.Anfahrtskosten, a.Anfahrtserstattung, a.Was, a.Zusatz));
            // The details named the employee "M N27", but the listing shows the name the server
            // holds for number 27. The assignment starts unconfirmed and not yet handed in.
            Assert.Equal(("Jonas Krüger", Auftragstyp.Arbeit, Auftragsstatus.NichtBestätigt, false), (a.Mitarbeiter.Name, a.Typ, a.Status, a.Abgegeben.AusgeführtAm > DateTime.MinValue));
            Assert.Equal("Häcksler", Assert.Single(a.ManualMachines).Name);

            var d = await Detailed(a.Auftragsnummer);
            // EmployeeNotes here is the per-employee note "Leiter 27", apart from the common
            // EmployerNotes and checklist; the working address comes from the server's customer
            // record, not from the details.
            Assert.Equal(("Leiter 27", "Chefnotiz", "Hecke\vRasen", "Elbchaussee 80"), (d.EmployeeNotes, d.EmployerNotes, d.Checklist, d.WorkingAddress.Straße));
            Assert.Empty(await LORVARELConnection.GetAssignments(Day.AddDays(1), Day.AddDays(2)));
        }

        [Fact]
        public async Task OverlapIsReportedAsObstacleUnlessForced()
        {
            await test.Login();
            // Employee 12 and machine 41 are booked from 8 to 11.
            var first = await Create(new[] { 12 }, 8, new[] { 41 });

            // 10 to 13 overlaps for employee 12 and for machine 41, so the whole creation is
            // refused, employee 27's assignment included.
            var ex = await Assert.ThrowsAsync<AssignmentObstacleException>(() => Create(new[] { 12, 27 }, 10, new[] { 41 }));

            // Only employee 12 collides, and the collision names the assignment created first.
            var employee = Assert.Single(ex.Obstacle.EmployeeCollisions);
            Assert.Equal((12, first[0].Auftragsnummer), ((int)employee.Mitarbeiter.Mitarbeiternummer, Assert.Single(employee.Aufträge).Auftragsnummer));
            Assert.Equal(41, Assert.Single(ex.Obstacle.MachinaCollisions).MachinaID);
            // From 11 to 14, machine 41 is free because the first booking ends at 11, and employee
            // 27 has nothing booked, which shows the refused creation stored nothing.
            Assert.Single(await Create(new[] { 27 }, 11, new[] { 41 }));
            // With force set, the same overlapping creation passes and creates both assignments.
            Assert.Equal(2, (await Create(new[] { 12, 27 }, 10, force: true)).Length);
        }

        [Fact]
        public async Task CreationRefusesIncompleteDetailsAndLowRanks()
        {
            var details = Details(new[] { 12 }, 8);
            // Without a start time the server rejects the creation with error code 999.
            details.StarttimeOfDay = null;
            Assert.Equal(999, (await Assert.ThrowsAsync<ServerException>(() => LORVARELConnection.CreateAssignment(UserRank.Geschäftsleitung, details, Employee, Customer))).ErrorCode);
            // A rank one below Mitarbeiter gets a PrivilegeException instead of an inspection.
            await Assert.ThrowsAsync<PrivilegeException>(() => LORVARELConnection.CreateInspection(UserRank.Mitarbeiter - 1, Details(new[] { 12 }, 8), Money.FromDecimal(50), Employee, Customer));
        }

        [Fact]
        public async Task InspectionIsCreatedAsBesichtigung()
        {
            await test.Login();
            // Created with an inspection price of 50; the returned assignment and the day listing
            // both carry the type Besichtigung.
            var a = Assert.Single(await LORVARELConnection.CreateInspection(UserRank.Geschäftsleitung, Details(new[] { 31 }, 14), Money.FromDecimal(50), Employee, Customer));

            Assert.Equal(Auftragstyp.Besichtigung, Assert.Single(await LORVARELConnection.GetAssignments(Day, Day.AddDays(1))).Typ);
            Assert.Equal(Auftragstyp.Besichtigung, a.Typ);
        }

        [Fact]
        public async Task TemplatesAreSavedListedUpdatedAndDeleted()
        {
            await test.Login();
            // ID 0 makes the first save create a new template and return its ID.
            var template = new AssignmentCreationTemplate(0, "Heckenschnitt", "Standard", 1, false, Details(new[] { 12 }, 8));
            template.Details.Extratasks = new List<Zusatzposten> { new Zusatzposten_Manuell(Day, "Laub entsorgen", Money.FromDecimal(12.5m), UStKategorie.Voll, 2) };
            // Cleared so that the read-back can show an empty per-employee note surviving the
            // round trip.
            template.Details.EmployeeData[0].EmployeeNotes = "";

            int id = await LORVARELConnection.SetAssignmentTemplate(template);
            template.Name = "Heckenschnitt groß";
            // Saving the same template again after renaming returns the same ID, so it updates the
            // template rather than adding one.
            Assert.Equal(id, await LORVARELConnection.SetAssignmentTemplate(template));
            // The employee factory builds placeholders from numbers; the customer factory returns
            // null, which the read does not need.
            var read = Assert.Single(await LORVARELConnection.GetAssignmentTemplates(Articles, n => new MitarbeiterEinfach(Mitarbeiternummer.FromNumber(n), false, "M", "N"), k => null));

            Assert.Equal((id, "Heckenschnitt groß", "Standard", 1), (read.ID, read.Name, read.Notes, read.Office));
            var d = read.Details;
            // The common EmployeeNotes holds the "Tor hinten" text from Details, unlike the
            // per-employee note checked next.
            Assert.Equal(("Hecke schneiden", TimeSpan.FromHours(8), "Tor hinten", "Chefnotiz", "Hecke\vRasen"), (d.Description, d.StarttimeOfDay, d.EmployeeNotes, d.EmployerNotes, d.Checklist));
            var e = Assert.Single(d.EmployeeData);
            // The arrival fee 27 is 15 + 12 from Details.
            Assert.Equal((12, Tariff.Junior, Money.FromDecimal(27), ""), ((int)e.Employee.Mitarbeiternummer, e.Tariff, e.ArrivalFeeForCustomer, e.EmployeeNotes));
            Assert.Equal((1, 2.5m), (d.Inventory_modelID_quantity[0].Item1, d.Inventory_modelID_quantity[0].Item2));
            Assert.Equal(ManualInventoryMachinaObjectSourceCategory.LOCAL, Assert.Single(d.ManualMachinaList).ObjectSource);
            var extra = Assert.IsType<Zusatzposten_Manuell>(Assert.Single(d.Extratasks));
            Assert.Equal(("Laub entsorgen", Money.FromDecimal(12.5m), 2m), (extra.Bezeichnung, extra.Preis, extra.Anzahl));
            // A loaded template is saved again as it is.
            Assert.Equal(id, await LORVARELConnection.SetAssignmentTemplate(read));

            // After deletion the template list is empty, so the earlier saves left only one
            // template.
            await LORVARELConnection.DeleteAssignmentTemplate(id);
            Assert.Empty(await LORVARELConnection.GetAssignmentTemplates(Articles, n => null, k => null));
        }

        [Fact]
        public async Task TeamFlagsAndStateChanges()
        {
            // The login info provides the user and rank that the state updates below are made as.
            var info = await test.Login();
            var team = await Create(new[] { 12, 27 }, 8);
            // Create returns employee 12's assignment first and employee 27's second.
            int own = team[0].Auftragsnummer, partner = team[1].Auftragsnummer;

            // The team list of one assignment holds only its partner, not the assignment itself.
            Assert.Equal(partner, Assert.Single(await LORVARELConnection.GetTeamAssignmentsAsync(Articles, own, UserRank.Geschäftsleitung)).Auftragsnummer);
            var mapping = (await LORVARELConnection.GetTeamAssignmentMappingsAsync()).Single(x => x.AssignmentID == partner);
            // The mapping for either member lists both assignments in creation order.
            Assert.Equal(new[] { own, partner }, mapping.TeamAssignments);

            // Flag 6 appears in the list that is queried with false, and the list queried with
            // true stays empty.
            await LORVARELConnection.SetAssignmentCategoryFlag(partner, 6);
            Assert.Contains(Tuple.Create(partner, 6), await LORVARELConnection.GetAssignmentFlags(false));
            Assert.Empty(await LORVARELConnection.GetAssignmentFlags(true));

            var a = await Detailed(own);
            // The status change is made on the local object, and UpdateAssignmentStateAsync
            // carries it to the server.
            a.Status = Auftragsstatus.Bestätigt;
            await LORVARELConnection.UpdateAssignmentStateAsync(a, false, false, info.User, info.Rank);
            Assert.Equal(Auftragsstatus.Bestätigt, (await Detailed(own)).Status);
            // With the first flag true, the assignment drops out of the day's listing and only the
            // partner is left.
            await LORVARELConnection.UpdateAssignmentStateAsync(a, true, false, info.User, info.Rank);
            Assert.Equal(new[] { partner }, (await LORVARELConnection.GetAssignments(Day, Day.AddDays(1))).Select(x => x.Auftragsnummer));
        }

        [Fact]
        public async Task BelowOfficeRankOnlyTheOwnConfirmedAssignmentMayChange()
        {
            await test.Login();
            // Employee 27's assignment is fetched in detail, so self below is exactly its
            // employee.
            var a = await Detailed((await Create(new[] { 27 }, 8))[0].Auftragsnummer);
            var self = a.Mitarbeiter;
            var other = new MitarbeiterEinfach(Mitarbeiternummer.FromNumber(12), false, "Anna", "Berg");

            // At the Gartenpfleger rank, even the own assignment cannot be changed while it is
            // still unconfirmed.
            await Assert.ThrowsAsync<PrivilegeException>(() => LORVARELConnection.UpdateAssignmentStateAsync(a, false, false, self, UserRank.Gartenpfleger));
            a.Status = Auftragsstatus.Bestätigt;
            // Confirmed, but the first flag true is still refused at this rank.
            await Assert.ThrowsAsync<PrivilegeException>(() => LORVARELConnection.UpdateAssignmentStateAsync(a, true, false, self, UserRank.Gartenpfleger));
            // A different employee may not change it, even when it is confirmed and the flag is
            // false.
            await Assert.ThrowsAsync<PrivilegeException>(() => LORVARELConnection.UpdateAssignmentStateAsync(a, false, false, other, UserRank.Gartenpfleger));
            // The one case allowed: the own, confirmed assignment with the first flag false, and
            // the change is stored.
            await LORVARELConnection.UpdateAssignmentStateAsync(a, false, false, self, UserRank.Gartenpfleger);
            Assert.Equal(Auftragsstatus.Bestätigt, (await Detailed(a.Auftragsnummer)).Status);
        }

        [Fact]
        public async Task CouponsAreAcceptedOrRefusedWithTheirPeriod()
        {
            await test.Login();
            int id = (await Create(new[] { 12 }, 8))[0].Auftragsnummer;

            // A valid coupon returns without throwing.
            await LORVARELConnection.CheckCoupon(id, "sommer-24");
            // A coupon outside its period gives CouponInvalidException, carrying the period it was
            // valid from and to.
            var ex = await Assert.ThrowsAsync<CouponInvalidException>(() => LORVARELConnection.CheckCoupon(id, "WINTER19"));
            Assert.Equal((new DateTime(2019, 11, 1), new DateTime(2020, 2, 29, 23, 59, 59)), (ex.From, ex.To));
            // An unknown code is a plain ServerException with code 1041021, not a
            // CouponInvalidException.
            Assert.Equal(1041021, (await Assert.ThrowsAsync<ServerException>(() => LORVARELConnection.CheckCoupon(id, "FALSCH"))).ErrorCode);
        }

        [Fact]
        public async Task PackingListsHoldTheReservedItems()
        {
            await test.Login();
            int id = (await Create(new[] { 12 }, 8, new[] { 41 }))[0].Auftragsnummer;
            var ids = new[] { id };

            // Each of the three lookups returns entries keyed by assignment ID. They are turned
            // into items for employee 12 on Day and joined as transactions, then machine tools,
            // then manual tools.
            var items = (await LORVARELConnection.GetInventoryTransactions(ids))[id].Select(x => PackingListItem.From(x, 12, id, Day))
                .Concat((await LORVARELConnection.GetMachinaTools(ids))[id].Select(x => PackingListItem.From(x, 12, id, Day)))
                .Concat((await LORVARELConnection.GetManualTools(ids))[id].Select(x => PackingListItem.From(x, 12, id, Day))).ToList();

            // One item comes from each source, in the order they were joined.
            Assert.Equal(new[] { "Rasendünger 10 kg", "Stihl HSA 66", "Häcksler" }, items.Select(x => x.Name));
            // The amount 2.5 is the inventory quantity given in Details.
            Assert.Equal((PackingItemKind.Transaction, "Sack", 2.5m, "RD-10"), (items[0].Kind, items[0].Unit, items[0].Amount, items[0].Code));
            // Machine 41, reserved at creation, comes back as a Tool item.
            Assert.Equal((PackingItemKind.Tool, "Heckenschere"), (items[1].Kind, items[1].Category));
        }

        // The database the library's caller hands in; this one records what is saved and deleted.
        public class AssignmentDB : DispatchProxy
        {
            /// <summary>
            /// Each call is recorded as the method name, a space, and the first argument's string
            /// form; the settlement test compares against this.
            /// </summary>
            public readonly List<object> Calls = new List<object>();
            protected override object Invoke(MethodInfo method, object[] args)
            {
                Calls.Add(method.Name + " " + args[0]);
                // Every method returns a completed Task<int>, which also serves where the method
                // returns a plain Task.
                return Task.FromResult(0);
            }
        }

        /// <summary>
        /// The working times from 8 to 15 with no breaks make 7 hours, which is why the first
        /// Validate reports BreakNotLongEnough6.
        /// </summary>
        async Task<(AssignmentModel, AssignmentDB)> Model(int[] employees, Tariff tariff = Tariff.Junior)
        {
            await test.Login();
            var created = await Create(employees, 8, tariff: tariff);
            var office = (await LORVARELConnection.GetOffices())[0];
            var db = DispatchProxy.Create<IAssignmentDB, AssignmentDB>();
            var model = new AssignmentModel(db, office, await Detailed(created[0].Auftragsnummer));
            // Team members are linked only when there is more than one employee, using the team
            // list of the first assignment.
            if (employees.Length > 1)
                model.SetTeam(created[0].Auftragsnummer, await LORVARELConnection.GetTeamAssignmentsAsync(Articles, created[0].Auftragsnummer, UserRank.Geschäftsleitung));
            model.LoadIncomplete(new IncompleteWork { WorkDescription = "Hecke geschnitten", Tools = "", Checklist = "" });
            model.LoadDetails(new WorkEmployeeDetails { Start = Day.AddHours(8), End = Day.AddHours(15), BreakTimes = "" });
            // The cast goes through object because the static type is the interface.
            return (model, (AssignmentDB)(object)db);
        }

        [Fact]
        public async Task SettlementIsValidatedAndStored()
        {
            var (model, db) = await Model(new[] { 12 }, Tariff.Senior);
            // The settlement uses the server's article list here, whereas the team test uses the
            // static Articles.
            var articles = await LORVARELConnection.GetArticles(1);

            // Validate reports one problem at a time: first the missing break, then the
            // unconfirmed tools, then None.
            Assert.Equal((0, AssignmentValidationError.BreakNotLongEnough6), model.Validate());
            // For the 8 to 15 day the suggested break starts at 11:00, and the break added next is
            // 11:00 to 11:30.
            Assert.Equal(TimeSpan.FromHours(11), model.GetConvenientBreakTime());
            model.RootAssignment.BreakTimes.Add(new TimeInterval(TimeSpan.FromHours(11), TimeSpan.FromHours(11.5), true));
            Assert.Equal((-1, AssignmentValidationError.ToolsNotConfirmed), model.Validate());
            model.Tools = "Heckenschere";
            // The coupon is stored as "SOMMER24", which the Val4 check below shows.
            model.Coupon = Gutscheincode.FromString("sommer 24");
            Assert.Equal((-1, AssignmentValidationError.None), model.Validate());
            Assert.Empty(await model.ValidateAtlasTimes());
            Assert.False(model.CheckShortageFee());

            var complete = model.ToCompleteWork();
            // Besides the server upload, SettleWork calls Save and then DeleteOfflineAssignment on
            // the proxy, in that order.
            await model.SettleWork(complete, model.ToEmployeeDetails(false), articles, false);

            var stored = test.Server.Data.Assignments.Single(x => x.Id == model.AssignmentID);
            // After settlement the stored assignment has status 5.
            Assert.Equal((5, "30"), (stored.Status, stored.Settlement["Val2"].Split('|')[1]));
            Assert.StartsWith("28: ", stored.Settlement["Val2"]);
            Assert.Contains("Hecke geschnitten", stored.Settlement["Val5"]);
            Assert.Equal("SOMMER24", stored.Settlement["Val4"]);
            // The 11:00 break appears in Val8.
            Assert.Contains("11:00", stored.Settlement["Val8"]);
            Assert.True(complete.SynchronizedAssignment);
            Assert.Equal(new object[] { "Save " + complete, "DeleteOfflineAssignment " + model.AssignmentID }, db.Calls);
            // Sent twice, the server's "already sent" counts as done.
            await LORVARELConnection.SettleWork(complete, model.ToEmployeeDetails(false), articles, false);
        }

        [Fact]
        public async Task TeamSettlementGoesOnAfterOneMemberIsSettled()
        {
            var (model, _) = await Model(new[] { 12, 27 });
            model.Tools = "Heckenschere";
            foreach (var sub in model.Assignments)
                sub.BreakTimes.Add(new TimeInterval(TimeSpan.FromHours(11), TimeSpan.FromHours(11.5), true));
            var complete = model.ToCompleteWork();
            var details = model.ToEmployeeDetails(true);
            // Employee 27's assignment is removed from the server before settling, so one team
            // member is missing when the settlement is sent.
            test.Server.Data.Assignments.RemoveAll(x => x.Id == details[1].AssignmentID);

            // The settlement still completes, and the remaining member is settled with a team
            // mention in Val7.
            await LORVARELConnection.SettleWork(complete, details, Articles, false);

            Assert.True(complete.SynchronizedAssignment);
            Assert.Equal(5, test.Server.Data.Assignments.Single(x => x.Id == details[0].AssignmentID).Status);
            Assert.Contains("team", test.Server.Data.Assignments.Single(x => x.Id == details[0].AssignmentID).Settlement["Val7"]);
        }

        [Fact]
        public async Task SheetsBitmapPhotosAndAudioAreUploaded()
        {
            var (model, _) = await Model(new[] { 12 });
            int id = model.AssignmentID;
            // The same 300-byte file serves as the assignment bitmap, the picture and the audio.
            var path = Path.Combine(Path.GetTempPath(), $"lorvarel-{Guid.NewGuid()}.jpg");
            File.WriteAllBytes(path, new byte[300]);
            try
            {
                var complete = model.ToCompleteWork();
                complete.PathToBitmap = path;
                // Uploading the bitmap sets complete.SynchronizedBitmap, and the stub records the
                // 300 bytes under this assignment.
                await LORVARELConnection.UploadAssignmentBitmap(complete, null, null);
                // A sheet reloaded from its stored data keeps assessments whose enum value is 0.
                var sheet = new TreeControlModel(model.Office, Employee(Mitarbeiternummer.FromNumber(12)), id, 10001) { TreeType = "Eiche", Health = Tree.Health.Healthy };
                // RootSafety was never set, so it reads -1 after the reload.
                var tree = new TreeControlModel(model.Office, Employee(Mitarbeiternummer.FromNumber(12)), id, 10001, sheet.ToData()).ToData();
                Assert.Equal((Tree.Health.Healthy, -1), (tree.Health, tree.RootSafetyInt));
                // A sheet of another assignment or office is refused and not saved over.
                var otherSheet = new TreeControlModel(model.Office, Employee(Mitarbeiternummer.FromNumber(12)), id + 1, 10001);
                Assert.Throws<ArgumentException>(() => otherSheet.Load(tree));
                Assert.NotSame(tree, otherSheet.ToData());
                // Only the sheets that pass their model checks are uploaded; the stub keeps them
                // in upload order.
                await LORVARELConnection.UploadTreeControlData(tree);
                var flow = new FlowPressureData { AssignmentID = id, DocumentID = "D1", Description = "Hydrant" };
                var otherFlow = new FlowPressureModel(model.Office, Employee(Mitarbeiternummer.FromNumber(12)), id);
                // The flow data is refused even though its assignment ID matches.
                Assert.Throws<ArgumentException>(() => otherFlow.Load(flow));
                Assert.NotSame(flow, otherFlow.ToData());
                await LORVARELConnection.UploadFlowPressureData(flow);
                var pic = new PicturesItem { AssignmentID = id, Path = path, Description = "vorher" };
                await LORVARELConnection.UploadPicture(pic, true);
                pic.Description = "nachher";
                // The second upload of the same item updates the same cloud file, so exactly one
                // file with its ClaireID holds the new description.
                await LORVARELConnection.UploadPicture(pic, true);
                var audio = new AudioData { Assignment = id, User = 12, Customer = 10001, Path = path };
                // The audio file is tagged with customer 10001, and the check below finds that tag
                // value.
                await LORVARELConnection.SendAudio(audio);

                var data = test.Server.Data;
                Assert.True(complete.SynchronizedBitmap && tree.IsDataSynchronized && flow.IsDataSynchronized);
                Assert.Equal((id, 300), (data.AssignmentBitmaps[0].Assignment, data.AssignmentBitmaps[0].File.Bytes.Length));
                Assert.Equal(new[] { "treeControl", "flowPressure" }, data.AssignmentSheets.Select(x => x.Cmd));
                Assert.Contains("Eiche", data.AssignmentSheets[0].Fields);
                Assert.Equal("nachher", data.CloudFiles.Single(x => x.Id == pic.ClaireID).Notes);
                Assert.Contains(data.CloudFiles.Single(x => x.Id == audio.ClaireID).Tags, t => t.Value == "10001");
            }
            finally
            {
                // Deleted in finally, so the file is removed even when an assertion fails.
                File.Delete(path);
            }
        }
    }
}
