/*
 * Holds one signed debit mandate as a SQLite row: office and user numbers, the creditor and payer,
 * the bank data, the sign time, a path, separate sync flags and times for the data and the bitmap,
 * and an error code and message. The question and answer extras are not stored in that row. They
 * are MandateExtra rows, each pointing back through MandateID to its mandate. A MandateExtra keeps
 * its enum type in the integer column TypeInt.
 */
using System;
using System.Collections.Generic;
using LORVAREL.Core.Connection;
using SQLite;

namespace LORVAREL.Core.Materials.DebitMandate
{
    class MandateData : IDBObject, ISyncObject
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int Office { get; set; }
        public int User { get; set; }
        public string DocumentID { get; set; }
        public string Collector { get; set; }
        public string CreditorID { get; set; }
        public string Payer { get; set; }
        public string CreditInstitute { get; set; }
        public string BIC { get; set; }
        public string IBAN { get; set; }
        public DateTime SignTime { get; set; }
        public string Path { get; set; }
        public bool IsDataSynchronized { get; set; }
        public DateTime DataSyncTime { get; set; }
        public bool IsBitmapSynchronized { get; set; }
        public DateTime BitmapSyncTime { get; set; }
        /// <summary>
        /// SQLite skips this list because of Ignore. It starts empty and has no setter, so callers
        /// fill it in place, and its entries must be loaded and saved as separate MandateExtra
        /// rows.
        /// </summary>
        [Ignore]
        public List<MandateExtra> Extras { get; } = new List<MandateExtra>();
        public DateTime Created { get; set; } = DateTime.Now;
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public bool IgnoreUpload { get; set; } = false;
    }

    public class MandateExtra : IDBObject
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int MandateID { get; set; }
        public int TypeInt { get; set; }
        /// <summary>
        /// Type is not stored. Reading it casts TypeInt to the enum and writing it stores the
        /// enum's integer value, so an integer with no matching member still casts without error.
        /// </summary>
        [Ignore]
        public MandateExtraType Type { get => (MandateExtraType)TypeInt; set => TypeInt = (int)value; }
        public string Question { get; set; }
        public string Answer { get; set; }
    }
}
