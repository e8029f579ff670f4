/*
 * Holds one internal receipt as a flat SQLite row with receipt data, billing data, goods details
 * and signature details. There is no logic here, and SQLite assigns the ID on insert because of
 * the primary-key and auto-increment attributes.
 */
using System;

namespace LORVAREL.Core.Materials
{
    public class InternalReceipt: IDBObject
    {
        /// <summary>
        /// DB-ID
        /// </summary>
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ID { get; set; }

        // Belegdaten
        public string ReceiptReceiver { get; set; }
        public string TaxNumber { get; set; }
        public string ReceiptNumber { get; set; }
        public string Currency { get; set; }
        public decimal TotalPrice { get; set; }

        // Rechnungsdaten
        public string BillingReceiver { get; set; }
        public DateTime BillingDate { get; set; }

        // Wareninfos
        public string Product { get; set; }
        public string Reason { get; set; }
        public string SupplierName { get; set; }
        public string SupplierAddress { get; set; }
        public decimal ProductAmount { get; set; }
        public DateTime DeliveryDate { get; set; }
        public decimal BillingAmount { get; set; }

        // Signatur
        public DateTime SignDate { get; set; }
        public string SignLocation { get; set; }
        /// <summary>
        /// Only file paths are stored for the signature bitmap and the PDF, not their contents.
        /// </summary>
        public string PathBitmap { get; set; }
        public string PathPDF { get; set; }
    }
}
