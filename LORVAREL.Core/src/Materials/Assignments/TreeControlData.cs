/*
 * SQLite row for one tree inspection sheet of an assignment. It holds customer and employer
 * details, the tree's location and GPS accuracy, tree data, safety ratings for crown, trunk and
 * root, health, a planned next control and the signing time. Each enum is stored in an integer
 * column, with an ignored enum property that casts in both directions. Data and bitmap have
 * separate sync flags and times. An error code and message are kept beside them.
 */
using System;
using System.Reflection;
using LORVAREL.Core.Connection;
using static LORVAREL.Core.Values.Assignments.Tree;
using SQLite;

namespace LORVAREL.Core.Materials.Assignments
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class TreeControlData : IAssignmentSheet, ISyncObject
    {
        /// <summary>
        /// SQLite generates ID on insert, so AssignmentID, not ID, is what ties the sheet to its
        /// assignment.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int Office { get; set; }

        public int User { get; set; }

        /// <summary>
        /// Obsolete makes every use a compiler warning; Office and User sit beside these two
        /// properties.
        /// </summary>
        [Obsolete]
        public int OfficeNumber { get; set; }

        [Obsolete]
        public int EmployeeNumber { get; set; }

        /// <summary>
        /// unique AssignmentID this is connected to
        /// </summary>
        public int AssignmentID { get; set; }

        public int Customer { get; set; }

        public string CustomerDetails { get; set; }

        public string EmployerDetails { get; set; }

        public string EmployerPhone { get; set; }

        public string DocumentID { get; set; }

        public DateTime ControlDate { get; set; }

        public string EmployeeName { get; set; }

        //Location
        public string TreeLocation { get; set; }

        public double Lat { get; set; }

        public double Lon { get; set; }

        public float Accuracy { get; set; }

        public string TreeCharacteristic { get; set; }

        public string TreeType { get; set; }

        public string TreeNumber { get; set; }

        public int Vitality { get; set; }

        /// <summary>
        /// The casts do no range check, so an integer with no matching enum member reads back as
        /// that plain number.
        /// </summary>
        public int MaturityPhaseInt { get; set; }

        [Ignore]
        public MaturityPhase MaturityPhase
        {
            get => (MaturityPhase)MaturityPhaseInt;
            set => MaturityPhaseInt = (int) value;
        }

        public int SafetyExpectationInt { get; set; }

        [Ignore]
        public SafetyExpectation SafetyExpectation
        {
            get => (SafetyExpectation)SafetyExpectationInt;
            set => SafetyExpectationInt = (int) value;
        }

        //Locational Safety
        public string Crown { get; set; }

        public int CrownSafetyInt { get; set; }

        [Ignore]
        public TrafficSafety CrownSafety
        {
            get => (TrafficSafety)CrownSafetyInt;
            set => CrownSafetyInt = (int) value;
        }

        public string Trunk { get; set; }

        public int TrunkSafetyInt { get; set; }

        [Ignore]
        public TrafficSafety TrunkSafety
        {
            get => (TrafficSafety)TrunkSafetyInt;
            set => TrunkSafetyInt = (int) value;
        }

        public string Root { get; set; }

        public int RootSafetyInt { get; set; }

        [Ignore]
        public TrafficSafety RootSafety
        {
            get => (TrafficSafety)RootSafetyInt;
            set => RootSafetyInt = (int) value;
        }

        public string Inspection { get; set; }

        public string InspectionUrgency { get; set; }

        public string SafetyActions { get; set; }

        public string SafetyActionsUrgency { get; set; }

        //Vitality Assessment
        public int HealthInt { get; set; }

        /// <summary>
        /// Health follows the same pattern, while Vitality is stored as a plain integer with no
        /// enum view.
        /// </summary>
        [Ignore]
        public Health Health
        {
            get => (Health)HealthInt;
            set => HealthInt = (int) value;
        }

        public bool IsNextControlPlanned { get; set; }

        public DateTime NextControl { get; set; }

        public string Recommendations { get; set; }

        public DateTime SignTime { get; set; }

        public string Path { get; set; }

        //Logic
        public bool IsFinished { get; set; }

        /// <summary>
        /// Data and bitmap each have their own flag and time, so one can be marked synchronized on
        /// its own.
        /// </summary>
        public bool IsDataSynchronized { get; set; }
        public DateTime DataSyncTime { get; set; }

        public bool IsBitmapSynchronized { get; set; }
        public DateTime BitmapSyncTime { get; set; }

        /// <inheritdoc />
        public bool IgnoreUpload { get; set; } = false;

        public Guid ClaireID { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }

        public TreeControlData()
        {
            
        }
    }
}
