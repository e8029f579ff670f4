/*
 * Holds the SQLite-mapped records for audio recordings, photo files and picture items, plus a text
 * overlay and a recording time stamp. AudioData stores its list of stamps in one text column. The
 * TimeStamps property parses that column through RecordingStamp.Parse on every read and rebuilds
 * it from RecordingStamp.ToString on every write, so those two methods must keep one shared
 * format. Properties marked Ignore hold runtime state only and are never stored.
 */
using LORVAREL.Core.Connection;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values.CountryInfos;
using LORVAREL.Core.Values.Tax;
using SQLite;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace LORVAREL.Core.Materials.Media
{
    public class AudioData : IDBObject, ISyncObject
    {
        /// <summary>
        /// AutoIncrement lets SQLite assign the ID when the row is inserted.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int Office { get; set; } // Standort

        public int User { get; set; }

        public int Assignment { get; set; }

        public int Customer { get; set; }

        public DateTime UploadTime { get; set; }

        public System.Guid ClaireID { get; set; } = System.Guid.Empty;

        public int Duration { get; set; }
        /// <summary>
        /// This is the stored column behind TimeStamps: stamps joined by commas, each in the form
        /// that RecordingStamp.ToString produces.
        /// </summary>
        public string TimeStampsString { get; set; }
        [Ignore]
        public List<RecordingStamp> TimeStamps
        {
            // A new list is built on every read, so editing the returned list leaves the stored
            // string unchanged; the list has to be assigned back through the setter. A null, empty
            // or whitespace string yields an empty list.
            get => string.IsNullOrWhiteSpace(TimeStampsString) ? new List<RecordingStamp>() : TimeStampsString.Split(",").Select(x => RecordingStamp.Parse(x)).ToList();
            // Stamps are sorted by TimeOfDay, then by TimeOfRecording, so the stored order does
            // not depend on input order. A null value throws inside OrderBy.
            set => TimeStampsString = string.Join(",", value.OrderBy(x => x.TimeOfDay).ThenBy(x => x.TimeOfRecording));
        }

        public string Path { get; set; }

        /// <summary>
        /// Playback state lives only in memory and is not mapped to a column.
        /// </summary>
        [Ignore]
        public bool IsPlaying { get; set; }

        [Ignore]
        public int CurrentPosition { get; set; }

        public DateTime Created { get; set; } = DateTime.Now;

        public bool IgnoreUpload { get; set; } = false;
    }

    /// <summary>
    /// Daten, die auf der Festplatte zum jeweiligen Foto gespeichert werden
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class FotoData : IDBObject
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string Name { get; set; }
        public string Notes { get; set; }
        public string Path { get; set; }
    }

    /// <summary>
    /// Ein einzelnes Foto. Wird in der DB abgespeichert
    /// </summary>
    public class PicturesItem : IDBObject, ISyncObject
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public int AssignmentID { get; set; } = -1;

        public int Customer { get; set; }

        // Synchro
        public int OfficeNumber { get; set; }
        public int EmployeeNumber { get; set; }
        public DateTime Created { get; set; } = DateTime.Now;
        public System.Guid ClaireID { get; set; } = System.Guid.Empty;
        public string DocumentID { get; set; } = null;
        public string Path { get; set; } = null;
        public string CompressedPath { get; set; } = null;
        public DateTime SyncTime { get; set; }

        public float Lat { get; set; }
        public float Lon { get; set; }
        public float GPSPrecision { get; set; }

        public bool SendToExecutive { get; set; }

        public int PictureType { get; set; }
        public bool HighQualityUpload { get; set; } = false;
        public string Description { get; set; }
        public bool DescriptionSynchronized { get; set; }
        public bool IgnoreUpload { get; set; } = false;
        public int UploadTries { get; set; }
    }

    public class PictureText
    {
        public string Text { get; set; }

        public float Size { get; set; }

        public int ColorARGB { get; set; }

        /// <summary>
        /// Only ColorARGB is stored, and Color is derived from it on each access. For example,
        /// Color.Red is stored as -65536.
        /// </summary>
        public Color Color { get => Color.FromArgb(ColorARGB); set => ColorARGB = value.ToArgb(); }

        public int X { get; set; }
        public int Y { get; set; }
    }

    public class RecordingStamp
    {
        public DateTime TimeOfDay { get; set; }
        public TimeSpan TimeOfRecording { get; set; }

        /// <summary>
        /// A stamp with no underscore leaves content with one element, so reading content[1] throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static RecordingStamp Parse(string stamp)
        {
            // Splits on the first underscore only: content[0] is the time of day and content[1]
            // the milliseconds; DateTime.Parse uses the current culture, double.Parse the invariant one.
            var content = stamp.Split('_');
            return new RecordingStamp()
            {
                TimeOfDay = DateTime.Parse(content[0]),
                TimeOfRecording = TimeSpan.FromMilliseconds(double.Parse(content[1], CultureInfo.InvariantCulture))
            };
        }

        /// <summary>
        /// The time-of-day format has no comma and no underscore, so the outer comma join and the
        /// underscore split in Parse both stay unambiguous. Fractions of a second in TimeOfDay are
        /// lost. A 1.5 s recording offset is written as "_1500", with an invariant decimal point if
        /// it has a fraction.
        /// </summary>
        public override string ToString() => $"{TimeOfDay:yyyy-MM-dd HH:mm:ss}_{TimeOfRecording.TotalMilliseconds.ToString(CultureInfo.InvariantCulture)}";
    }
}
