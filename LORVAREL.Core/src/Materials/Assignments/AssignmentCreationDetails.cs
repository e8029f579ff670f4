using System;
using System.Collections.Generic;
using LORVAREL.Core.Materials.Customer;
using LORVAREL.Core.Materials.Inventory;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Values.Office;

namespace LORVAREL.Core.Materials.Assignments
{
    /// <summary>
    /// Angaben, aus denen ein Auftrag (oder eine Besichtigung) erteilt wird; auch Inhalt einer Auftragsvorlage.
    /// Every value may be left empty in a template.
    /// </summary>
    public class AssignmentCreationDetails
    {
        public SubBusinessLine SubBusinessLine { get; set; }
        public List<AssignmentCreationEmplyoeeDetails> EmployeeData { get; set; }
        public IKunde Customer { get; set; }
        public string Description { get; set; }
        public DateTime? Startdate { get; set; }
        public TimeSpan? StarttimeOfDay { get; set; }
        public DateTime? Enddate { get; set; }
        public TimeSpan? EndtimeOfDay { get; set; }
        public TimeSpan? Duration { get; set; }
        public List<Zusatzposten> Extratasks { get; set; }
        /// <summary>
        /// Inventory model ID and quantity to reserve.
        /// </summary>
        public List<Tuple<int, decimal>> Inventory_modelID_quantity { get; set; }
        public IReadOnlyCollection<int> Machina_machineIDlist { get; set; }
        public List<ManualInventoryMachinaObject> ManualMachinaList { get; set; }
        public string EmployeeNotes { get; set; }
        public string EmployerNotes { get; set; }
        public string Checklist { get; set; }
        /// <summary>
        /// Creates the assignment even if it collides with others.
        /// </summary>
        public bool Force { get; set; }

        /// <summary>
        /// A customer and the start and end, each as date and time of day, are set. The employees
        /// are checked on their own.
        /// </summary>
        public bool IsComplete => Customer != null && Startdate.HasValue && StarttimeOfDay.HasValue && Enddate.HasValue && EndtimeOfDay.HasValue;

        public AssignmentCreationDetails(SubBusinessLine subBusinessLine, List<AssignmentCreationEmplyoeeDetails> employeeData, IKunde customer, string description,
            DateTime? startdate, TimeSpan? starttime, DateTime? enddate, TimeSpan? endtime, TimeSpan? duration,
            List<Zusatzposten> extras, List<Tuple<int, decimal>> inventory, IReadOnlyCollection<int> machinaIDs, List<ManualInventoryMachinaObject> manualInventory,
            string employeeNotes, string employerNotes, string checklist, bool force)
        {
            SubBusinessLine = subBusinessLine;
            EmployeeData = employeeData;
            Customer = customer;
            Description = description;
            Startdate = startdate;
            StarttimeOfDay = starttime;
            Enddate = enddate;
            EndtimeOfDay = endtime;
            Duration = duration;
            Extratasks = extras;
            Inventory_modelID_quantity = inventory;
            Machina_machineIDlist = machinaIDs;
            ManualMachinaList = manualInventory;
            EmployeeNotes = employeeNotes;
            EmployerNotes = employerNotes;
            Checklist = checklist;
            Force = force;
        }
    }
}
