/*
 * Represents a full assignment: it adds end and issue times, travel costs and refund, work time,
 * status-change and send timestamps, and machine references to the fields the base class keeps.
 * The constructor forwards the shared values to the base and sets the rest once. After that, only
 * ShiftAssignment changes state, by moving the time span and resetting the status.
 */
namespace LORVAREL.Core.Materials.Assignments
{
    using System;
    using System.Collections.Generic;
    using LORVAREL.Core.Materials.Customer;
    using LORVAREL.Core.Materials.Employee;
    using LORVAREL.Core.Materials.Inventory;
    using LORVAREL.Core.Values;

    public class Auftrag : AuftragEinfach, IAuftrag
    {
        public DateTime Endzeit { get; private set; }
        public DateTime Erteilt { get; private set; }
        public Money Anfahrtskosten { get; private set; }
        public Money Anfahrtserstattung { get; private set; }
        public int Arbeitszeit { get; private set; }
        public DateTime? Statusänderung { get; private set; }
        public DateTime? GesendetAm { get; private set; }
        /// <summary>
        /// Both machine collections keep the references passed to the constructor, so the caller's
        /// collections back them.
        /// </summary>
        public IReadOnlyCollection<int> MachineIDs { get; }
        public IReadOnlyCollection<ManualInventoryMachinaObject> ManualMachines { get; }

        public Auftrag(int auftragsnummer, Auftragstyp typ, DateTime arbeitsdatum, string was,
                      IKundeEinfach kunde, IMitarbeiterEinfach mitarbeiter, ZeitPersonPair abgegeben,
                      Auftragsstatus status, int? owningTourID, Values.Office.SubBusinessLine subBusinessLine,
                      DateTime endzeit, DateTime ersteilt,
                      string zusatz, Money anfahrtskosten, Money anfahrtserstattung, int arbeitszeit, DateTime? statusÄnderung, DateTime? gesendetAm,
                      IReadOnlyCollection<int> machineIDs, IReadOnlyCollection<ManualInventoryMachinaObject> manualMachines) 
            : base(auftragsnummer, typ, arbeitsdatum, was, zusatz, kunde, mitarbeiter, abgegeben, status, owningTourID, subBusinessLine)
        {
            Endzeit = endzeit;
            Erteilt = ersteilt;
            Anfahrtskosten = anfahrtskosten;
            Anfahrtserstattung = anfahrtserstattung;
            Arbeitszeit = arbeitszeit;
            Statusänderung = statusÄnderung;
            GesendetAm = gesendetAm;
            MachineIDs = machineIDs;
            ManualMachines = manualMachines;
        }

        /// <summary>
        /// Moves the assignment to a new start and end and resets the status to NichtBestätigt.
        /// </summary>
        public virtual void ShiftAssignment(DateTime start, DateTime end)
        {
            // Relies on enum order: Quittiert and every status declared after it refuse the shift
            // with InvalidOperationException and leave all values unchanged.
            if (Status >= Auftragsstatus.Quittiert)
            {
                throw new InvalidOperationException();
            }
            else
            {
                this.arbeitsdatum = start;
                this.Endzeit = end;
                this.Status = Auftragsstatus.NichtBestätigt;
            }
        }
    }
}
