/*
 * SQLite row for a finished assignment. It carries the customer, document and work details taken
 * from an IncompleteWork, plus the rating, complaints, signature state, GPS position, signing
 * times and creation time. The assignment data and its bitmap each have their own synchronization
 * flag and time, and an error code and message are stored beside them. One constructor promotes an
 * IncompleteWork by copying only the shared work fields. The other copies an existing CompleteWork
 * field by field, including its sync and error state.
 */
using System;
using System.Globalization;
using System.Reflection;
using LORVAREL.Core.Connection;
using SQLite;

namespace LORVAREL.Core.Materials.Assignments
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class CompleteWork : ISyncObject
    {
        /// <summary>
        /// AssignmentID is the key and has no AutoIncrement, so each assignment maps to exactly one
        /// row and the ID must come from the assignment.
        /// </summary>
        [PrimaryKey]
        public int AssignmentID { get; set; }
        //From Customer
        public int Customer { get; set; }

        //From Document
        public string DocumentID { get; set; }
        public int OfficeID { get; set; }
        public int EmployeeNumber { get; set; }
        public string PhoneNumber { get; set; }

        //From Work
        public string Checklist { get; set; }
        public string WorkDescription { get; set; }
        public string Tools { get; set; }

        public int Bigbags { get; set; }
        public int Bag270 { get; set; }
        public string DisposalNotes { get; set; }
        public int DisposalLocation { get; set; }

        public string Coupon { get; set; }

        public string Notes { get; set; }

        public int CustomerRating { get; set; }
        public string Complaints { get; set; }

        public int SignState { get; set; }

        public double Lat { get; set; }
        public double Lon { get; set; }
        /// <summary>
        /// Formats with the invariant culture so the decimal separator stays a point on any device
        /// culture. For example, Lat 52.5 and Lon 13.4 give "52.5,13.4".
        /// </summary>
        public string LatLon => string.Format(CultureInfo.InvariantCulture, "{0},{1}", Lat, Lon);
        public float GPSPrecision { get; set; }

        public DateTime SignWorker { get; set; }

        public DateTime SignCustomer { get; set; }

        public DateTime Created { get; set; }

        public bool SettleForMultiple { get; set; }

        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        public string PathToBitmap { get; set; } = "";

        /// <summary>
        /// The assignment data and the bitmap each have their own flag and time, so one can be
        /// marked synchronized while the other is still pending.
        /// </summary>
        public bool SynchronizedAssignment { get; set; } = false;
        public DateTime SyncTimeAssignment { get; set; }

        public bool SynchronizedBitmap { get; set; } = false;
        public DateTime SyncTimeBitmap { get; set; }

        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public bool IgnoreUpload { get; set; } = false;

        public CompleteWork()
        {

        }

        /// <summary>
        /// Copies only the fields that both types share. Rating, complaints, sign state, GPS,
        /// signing times, Created, and the sync and error fields keep their defaults: sync flags
        /// false and DateTime values at MinValue. IncompleteWork.Path is not carried over.
        /// </summary>
        public CompleteWork(IncompleteWork local)
        {
            AssignmentID = local.AssignmentID;
            Customer = local.Customer;
            DocumentID = local.DocumentID;

            OfficeID = local.OfficeID;
            EmployeeNumber = local.EmployeeNumber;
            PhoneNumber = local.PhoneNumber;

            Checklist = local.Checklist;
            WorkDescription = local.WorkDescription;
            Tools = local.Tools;

            Bigbags = local.Bigbags;
            Bag270 = local.Bag270;
            DisposalNotes = local.DisposalNotes;
            DisposalLocation = local.DisposalLocation;

            Coupon = local.Coupon;

            Notes = local.Notes;
        }

        /// <summary>
        /// Copies every stored property, so the new object can be changed without touching the
        /// source. Strings are shared, but they are immutable.
        /// </summary>
        public CompleteWork(CompleteWork other)
        {
            AssignmentID = other.AssignmentID;
            Customer = other.Customer;
            DocumentID = other.DocumentID;

            OfficeID = other.OfficeID;
            EmployeeNumber = other.EmployeeNumber;
            PhoneNumber = other.PhoneNumber;

            Checklist = other.Checklist;
            WorkDescription = other.WorkDescription;
            Tools = other.Tools;

            Bigbags = other.Bigbags;
            Bag270 = other.Bag270;
            DisposalNotes = other.DisposalNotes;
            DisposalLocation = other.DisposalLocation;

            Coupon = other.Coupon;

            Notes = other.Notes;

            CustomerRating = other.CustomerRating;
            Complaints = other.Complaints;

            SignState = other.SignState;

            Lat = other.Lat;
            Lon = other.Lon;
            GPSPrecision = other.GPSPrecision;

            SignWorker = other.SignWorker;
            SignCustomer = other.SignCustomer;

            Created = other.Created;

            SettleForMultiple = other.SettleForMultiple;

            PathToBitmap = other.PathToBitmap;

            SynchronizedAssignment = other.SynchronizedAssignment;
            SyncTimeAssignment = other.SyncTimeAssignment;
            SynchronizedBitmap = other.SynchronizedBitmap;
            SyncTimeBitmap = other.SyncTimeBitmap;

            ErrorCode = other.ErrorCode;
            ErrorMessage = other.ErrorMessage;
            IgnoreUpload = other.IgnoreUpload;
        }
    }
}
