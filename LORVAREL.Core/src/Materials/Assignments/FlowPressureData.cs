/*
 * SQLite row for one sheet of an assignment. It holds identifiers for office, user, employee,
 * customer, assignment and document, text details, two measurement strings, a location with
 * accuracy, employee and customer sign times, a file path, a finished flag, a Guid and error
 * information. The data and the bitmap are synchronized separately, each with its own flag and
 * time.
 */
namespace LORVAREL.Core.Materials.Assignments
{
    using System;
    using SQLite;
    using LORVAREL.Core.Connection;
    using LORVAREL.Core.Util;
    using Core.Values.Assignments;
    using System.Reflection;

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class FlowPressureData : IAssignmentSheet, ISheetData
    {
        /// <summary>
        /// SQLite assigns ID on insert.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int Office { get; set; }
        public int User { get; set; }
        public int OfficeNumber { get; set; }
        public int EmployeeNumber { get; set; }
        public int CustomerNumber { get; set; }
        public int AssignmentID { get; set; }
        public string DocumentID { get; set; }
        public DateTime Date { get; set; }
        public string CustomerDetails { get; set; }
        public string EmployerDetails { get; set; }
        public string EmployerPhone { get; set; }
        public string EmployeeName { get; set; }
        public string Description { get; set; }
        public string FreeMeasure { get; set; }
        public string SteppedMeasure { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
        public float Accuracy { get; set; }
        public DateTime EmployeeSignTime { get; set; }
        public DateTime CustomerSignTime { get; set; }
        /// <summary>
        /// Stored column behind CustomerSignState. The ignored enum property only casts, so any int
        /// stored here reads back as a SignState value, whether or not that value is defined.
        /// </summary>
        public int CustomerSignStateInt { get; set; }
        public string Path { get; set; }
        public bool IsFinished { get; set; }
        public bool IsDataSynchronized { get; set; }
        public DateTime DataSyncTime { get; set; }
        public bool IsBitmapSynchronized { get; set; }
        public DateTime BitmapSyncTime { get; set; }
        public Guid ClaireID { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }

        [Ignore]
        public SignState CustomerSignState
        {
            get => (SignState)CustomerSignStateInt;
            set => CustomerSignStateInt = (int)value;
        }

        public bool IgnoreUpload { get; set; } = false;
    }
}
