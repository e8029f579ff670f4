/*
 * Holds one month's traffic totals as a SQLite row: request counts and upload/download byte
 * counts, keyed by an integer month index. Time converts between that index and the first day of
 * the month and is not stored.
 */
using SQLite;
using System;
using System.Reflection;

namespace LORVAREL.Core.Materials.Data
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class DataTrafficItem
    {
        /// <summary>
        /// Being the primary key, Month allows one row per month.
        /// </summary>
        [PrimaryKey]
        public Int32 Month { get; set; }

        public Int32 RequestCount { get; set; }
        public Int32 RequestFileCount { get; set; }

        public Int64 UploadBytes { get; set; }
        public Int64 DownloadBytes { get; set; }

        public Int64 UploadFileBytes { get; set; }
        public Int64 DownloadFileBytes { get; set; }

        [Ignore]
        public DateTime Time
        {
            // Example: March 2024 gives Month 24291; (24290 / 12) is 2024 and (24290 % 12) + 1 is
            // 3.
            get { return new DateTime((Month - 1) / 12, (Month - 1) % 12 + 1, 1); }
            // The day and time of day are dropped.
            set { Month = value.Year * 12 + value.Month; }
        }
        public DataTrafficItem() { }
        public DataTrafficItem(DateTime time) { this.Time = time; }
        /// <summary>
        /// Copies every stored field; Time follows from Month.
        /// </summary>
        public DataTrafficItem(DataTrafficItem obj)
        {
            Month = obj.Month;

            RequestCount = obj.RequestCount;
            RequestFileCount = obj.RequestFileCount;

            UploadBytes = obj.UploadBytes;
            DownloadBytes = obj.DownloadBytes;
            UploadFileBytes = obj.UploadFileBytes;
            DownloadFileBytes = obj.DownloadFileBytes;
        }
    }
}
