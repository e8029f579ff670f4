/*
 * Sub-assignment over a new, empty AuftragOffline; the parameterless constructor uses the current
 * time of day as both start and end.
 */
using LORVAREL.Core.Materials.Employee;
using System;

namespace LORVAREL.Core.Materials.Assignments
{
    public class BlankSubAssignment : SubAssignment
    {

        public AuftragOffline Assignment => base.Assignment as AuftragOffline;
        public BlankSubAssignment() : this(DateTime.Now.TimeOfDay, DateTime.Now.TimeOfDay)
        {
        }
        public BlankSubAssignment(TimeSpan start, TimeSpan end) : base(new AuftragOffline(), start, end)
        {
        }
    }
}
