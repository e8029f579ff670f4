/*
 * Checks two pieces of assignment logic without a server: how AssignmentObstacle.FromXML turns
 * collision XML into employee and machine collisions, and the status rule of
 * Auftrag.ShiftAssignment. The Employee and Customer helpers are passed to FromXML as factories,
 * so the numbers it parses become simple employee and customer objects. Order builds a complete
 * order around an order number, customer number and status for the shift test.
 */
using LORVAREL.Core.Materials.Assignments;
using LORVAREL.Core.Materials.Customer;
using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Employee;
using LORVAREL.Core.Values.Office;
using Xunit;

namespace LORVAREL.Core.Tests
{
    public class AssignmentTypeTests
    {
        static IMitarbeiterEinfach Employee(Mitarbeiternummer n) => new MitarbeiterEinfach(n, false, "Max", "Muster");
        static IKundeEinfach Customer(Kundennummer k) => new KundeEinfach(k, "Eva", "Maier", "", "Frau", "", "");

        internal static Auftrag Order(int nr, string kunde, Auftragsstatus status) =>
            new Auftrag(nr, Auftragstyp.Arbeit, new DateTime(2024, 5, 2, 8, 0, 0), "", Customer(Kundennummer.Parse(kunde)),
                Employee(Mitarbeiternummer.FromNumber(12)), ZeitPersonPair.NichtAusgeführt, status, null, SubBusinessLine.LORVAREL,
                new DateTime(2024, 5, 2, 10, 0, 0), new DateTime(2024, 5, 1), "", Money.Zero, Money.Zero, 120, null, null, null, null);

        [Fact]
        public void ObstacleXmlNamesCollidingEmployeesAndMachines()
        {
            // The asserts below read the XML like this: n on m is the employee number, k and n on
            // an Af entry are the customer and order number, and m on a machine entry is the
            // assigned employee.
            const string xml = "<?xml version=\"1.0\"?><kollision>" +
                "<M><m n=\"12\"><As><a v=\"2024-05-02 08:00:00\" b=\"2024-05-02 12:00:00\" s=\"bestätigt\"/></As>" +
                "<Af><a v=\"2024-05-02 09:00:00\" b=\"2024-05-02 10:00:00\" k=\"100\" n=\"555\"/></Af></m></M>" +
                "<Mc><c n=\"7\"><Af><a v=\"2024-05-02 09:30:00\" b=\"2024-05-02 11:00:00\" k=\"101\" n=\"556\" m=\"13\"/></Af></c></Mc></kollision>";
            var period = new Zeitraum(new DateTime(2024, 5, 2, 8, 0, 0), new DateTime(2024, 5, 2, 11, 0, 0));

            var obstacle = AssignmentObstacle.FromXML(xml, period, Employee, Customer);

            var employee = Assert.Single(obstacle.EmployeeCollisions);
            Assert.Equal(12, (int)employee.Mitarbeiter.Mitarbeiternummer);
            Assert.Single(employee.Ausfälle);
            var order = Assert.Single(employee.Aufträge);
            Assert.Equal(555, order.Auftragsnummer);
            Assert.Equal(Kundennummer.Parse("100"), order.Kunde.Kundennummer);
            var machine = Assert.Single(obstacle.MachinaCollisions);
            Assert.Equal(7, machine.MachinaID);
            Assert.Equal(13, (int)Assert.Single(machine.Assignments).Mitarbeiter.Mitarbeiternummer);
            // The machine's interval is the requested period, not the 09:30 to 11:00 given in its
            // own entry.
            Assert.Equal(period, machine.ActionTimeInterval);
        }

        [Fact]
        public void ShiftingIsRefusedFromQuittiertOn()
        {
            // A Bestätigt order may be shifted, and the shift resets its status to NichtBestätigt,
            // as the reads through IAuftragEinfach show.
            var confirmed = Order(1, "100", Auftragsstatus.Bestätigt);
            confirmed.ShiftAssignment(new DateTime(2024, 5, 3, 8, 0, 0), new DateTime(2024, 5, 3, 9, 0, 0));
            IAuftragEinfach read = confirmed;
            Assert.Equal(new DateTime(2024, 5, 3, 8, 0, 0), read.Arbeitsdatum);
            Assert.Equal(Auftragsstatus.NichtBestätigt, read.Status);

            var order = Order(2, "100", Auftragsstatus.Quittiert);
            // A Quittiert order refuses the shift and keeps its original 08:00 work date.
            Assert.Throws<InvalidOperationException>(() => order.ShiftAssignment(new DateTime(2024, 5, 3), new DateTime(2024, 5, 3, 1, 0, 0)));
            Assert.Equal(new DateTime(2024, 5, 2, 8, 0, 0), order.Arbeitsdatum);
        }
    }
}
