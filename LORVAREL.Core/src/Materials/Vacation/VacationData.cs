/*
 * Define the sqlite-net table record for a signed vacation sheet: the period, paid flag, notes and
 * a location with accuracy, plus the error and synchronization fields. It tracks data and bitmap
 * synchronization only, with no PDF pair.
 */
using LORVAREL.Core.Connection;
using System;
using SQLite;

namespace LORVAREL.Core.Materials.Vacation
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class VacationData : ISheetData, IDBObject, ISyncObject
    {
        /// <summary>
        /// Assigned by SQLite on insert, and zero on a new object until then.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public int? ServerID { get; set; }


        public int Office { get; set; }
        public int User { get; set; }
        public string DocumentID { get; set; }

        public string Name { get; set; }

        public string Address { get; set; }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public bool IsPaid { get; set; }

        public string Notes { get; set; }
        
        /// <summary>
        /// Lat, Lon and Accuracy are stored as plain numbers, with no range check here.
        /// </summary>
        public double Lat { get; set; }

        public double Lon { get; set; }

        public float Accuracy { get; set; }

        public DateTime SignTime { get; set; }

        public string Path { get; set; }

        public bool IsFinished { get; set; }

        public bool IsDataSynchronized { get; set; }
        public DateTime DataSyncTime { get; set; }
        
        public bool IsBitmapSynchronized { get; set; }
        public DateTime BitmapSyncTime { get; set; }

        public bool IgnoreUpload { get; set; } = false;


        public Guid ClaireID { get; set; }


        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}
