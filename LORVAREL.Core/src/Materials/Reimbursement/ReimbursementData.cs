/*
 * Define the sqlite-net table records for a reimbursement sheet and its expense rows.
 * ReimbursementData holds the signer, employer, bank and file-path details, plus the
 * synchronization state of each part. Its expense list is excluded from its table, so
 * ExpenseRowData records are kept as their own rows and must be saved and loaded separately.
 */
using LORVAREL.Core.Connection;
using LORVAREL.Core.Values;
using SQLite;
using System;
using System.Collections.Generic;

namespace LORVAREL.Core.Materials.Reimbursement
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ReimbursementData : ISheetData, IDBObject, ISyncObject
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        
        public int Office { get; set; }

        public int User { get; set; }

        public string DocumentID { get; set; }

        public string DeviceID { get; set; }

        /// <summary>
        /// Nullable, unlike the local ID, so a record can exist locally without any value here.
        /// </summary>
        public int? ServerID { get; set; }

        public string EmployeeDetails { get; set; }

        public string EmployeePhone { get; set; }

        public string EmployerDetails { get; set; }

        public string EmployerPhone { get; set; }

        public bool UseGeniusAccount { get; set; }

        public string Currency { get; set; }

        public string Name { get; set; }

        public string Street { get; set; }

        public string PostCode { get; set; }

        public string Bank { get; set; }

        public string IBAN { get; set; }

        public DateTime SignTime { get; set; }

        public string Path { get; set; }

        public string PdfPath { get; set; }

        public bool IsFinished { get; set; } 

        /// <summary>
        /// Data, bitmap and PDF each keep their own flag and time, so one part can count as
        /// synchronized while another is still pending.
        /// </summary>
        public bool IsDataSynchronized { get; set; }
        public DateTime DataSyncTime { get; set; }

        public bool IsBitmapSynchronized { get; set; }
        public DateTime BitmapSyncTime { get; set; }

        public bool IsPdfSynchronized { get; set; }
        public DateTime PdfSyncTime { get; set; }


        /// <summary>
        /// Filled from the local clock when the object is constructed, not when it is inserted.
        /// </summary>
        public DateTime Created { get; set; } = DateTime.Now;

        public bool IgnoreUpload { get; set; } = false;


        public Guid ClaireID { get; set; }

        /// <summary>
        /// Marked Ignore, so this list is never written to or read from the table. It starts empty
        /// rather than null.
        /// </summary>
        [Ignore]
        public List<ExpenseRowData> Expenses { get; set; } = new List<ExpenseRowData>();

        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }

    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ExpenseRowData : IDBObject
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public int ReimbursementID { get; set; }

        public DateTime Date { get; set; }

        /// <summary>
        /// Not a column: reads and writes go through TypeInt, which is the value the table stores.
        /// </summary>
        [Ignore]
        public ExpenseType Type { get => (ExpenseType)TypeInt; set => TypeInt = (int)value; }

        public int TypeInt { get; set; }

        public string TypeExtra { get; set; }

        public decimal Cost { get; set; }

        public string Details { get; set; }

        public string AttachmentPath { get; set; }

        public Guid AttachmentClaireID { get; set; }

        public bool IsAttachmentSynchronized { get; set; }
    }
}
