/*
 * Holds one absence being edited: the employee, the absence dates, a temporary file path and a
 * reason array. The constructor calls Empty, which sets the absence to today from 00:00 to 23:59
 * and clears the path and reasons but leaves Employee unchanged.
 */
using System;
using LORVAREL.Core.Materials.Absence;
using LORVAREL.Core.Materials.Employee;

namespace LORVAREL.Core.Model
{
    public class AbsenceModel
    {
        public IMitarbeiterEinfach Employee { get; set; }
        public AbsenceData Absence { get; set; }
        public string TempFilePath { get; set; }
        public string[] ReasonArray { get; set; }

        public AbsenceModel()
        {
            Empty();
        }

        public void Empty()
        {
            this.Absence = new AbsenceData()
            {
                Start = DateTime.Today,
                End = DateTime.Today.AddHours(23).AddMinutes(59)
            };
            
            this.TempFilePath = null;
            this.ReasonArray = null;
        }
    }
}
