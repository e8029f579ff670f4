/*
 * SQLite row holding an assignment's customer, document and work details before the work is
 * finished, keyed by AssignmentID, plus a Path. CompleteWork's constructor later takes over every
 * field except Path.
 */
using System.Reflection;
using SQLite;

namespace LORVAREL.Core.Materials.Assignments
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class IncompleteWork
    {
        /// <summary>
        /// The key comes from the assignment itself, with no AutoIncrement, so there is at most one
        /// unfinished record per assignment.
        /// </summary>
        [PrimaryKey]
        public int AssignmentID { get; set; }

        //From Customer
        public int Customer { get; set; }

        //From Document
        public string DocumentID { get; set; }
        public int EmployeeNumber { get; set; }
        public int OfficeID { get; set; }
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

        public string Path { get; set; }

        public IncompleteWork()
        {

        }

        /// <summary>
        /// Copies every property except Path, which stays null in the copy.
        /// </summary>
        public IncompleteWork(IncompleteWork other)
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
        }
    }
}
