/*
 * Holds one weekday's working-time template row for SQLite storage, with start and end times, an
 * active flag, and the weekday kept as an integer.
 */
using SQLite;
using System;
using System.Reflection;

namespace LORVAREL.Core.Materials.WorkTime;

[Obfuscation(Exclude = true, ApplyToMembers = true)]
public class TemplateDayData : IDBObject
{
    [PrimaryKey, AutoIncrement]
    public int ID { get; set; }

    public int Office { get; set; }
    public int User { get; set; }
    public int DayInt { get; set; }
    public bool IsActive { get; set; }
    public TimeSpan Start { get; set; }
    public TimeSpan End { get; set; }

    /// <summary>
    /// Day casts to and from DayInt, so Sunday is stored as 0 and Saturday as 6.
    /// </summary>
    public DayOfWeek Day { get => (DayOfWeek)DayInt; set => DayInt = (int)value; }
}
