/*
 * Holds one user's day (date, planned Atlas times, device events, assignments) together with the
 * form inputs for a request for additional time. Reset clears only the inputs and leaves the day
 * context alone. NeedsReason and GetWorkDuration read those inputs.
 */
using LORVAREL.Core.Materials.Assignments;
using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Materials.WorkTime;
using LORVAREL.Core.Values;
using System;
using System.Collections.Generic;

namespace LORVAREL.Core.Model
{
    public class AdditionalTimeModel
    {
        public IMitarbeiterEinfach User { get; set; }
        public DateTime Date { get; set; }
        public List<PlannedTimeData> AtlasTimes { get; set; }
        public List<DeviceStateEvent> DeviceEvents { get; set; }
        public List<IAuftrag> Assignments { get; set; }

        // Inputs
        public AtlasTimeRequestCategory Category { get; set; }
        public AtlasTimeRequestSubcategory Subcategory { get; set; }
        public string Reason { get; set; } = String.Empty;
        public string AdditionalReason { get; set; } = String.Empty;
        public TimeSpan Start { get; set; }
        public TimeSpan End { get; set; }
        public bool BreakSelected { get; set; } = false;
        public TimeInterval BreakInterval { get; set; }

        /// <summary>
        /// Restores every input to its default, with Customer/WorkForCustomer as the category pair.
        /// User, Date, AtlasTimes, DeviceEvents and Assignments are kept.
        /// </summary>
        public void Reset()
        {
            Category = AtlasTimeRequestCategory.Customer;
            Subcategory = AtlasTimeRequestSubcategory.WorkForCustomer;
            Reason = string.Empty;
            AdditionalReason = string.Empty;
            Start = TimeSpan.Zero;
            End = TimeSpan.Zero;
            BreakSelected = false;
            BreakInterval = null;
        }

        /// <summary>
        /// Returns false for the seven listed subcategories and true for all others, including
        /// Other and the WorkForCustomer default set by Reset.
        /// </summary>
        public bool NeedsReason()
        {
            return
                !(Subcategory == AtlasTimeRequestSubcategory.WorkForDistributor ||
                Subcategory == AtlasTimeRequestSubcategory.FetchForCustomer ||
                Subcategory == AtlasTimeRequestSubcategory.RequestByExecutive ||
                Subcategory == AtlasTimeRequestSubcategory.Maintenance ||
                Subcategory == AtlasTimeRequestSubcategory.PersonalMatter ||
                Subcategory == AtlasTimeRequestSubcategory.Training ||
                Subcategory == AtlasTimeRequestSubcategory.Administration) ||
                Subcategory == AtlasTimeRequestSubcategory.Other;
        }

        /// <summary>
        /// Subtracts the break only when BreakInterval is set; BreakSelected is not consulted.
        /// Example: Start 08:00, End 12:30 and a 30-minute break give 4h.
        /// </summary>
        public TimeSpan GetWorkDuration()
        {
            return BreakInterval == null ? End-Start : End-Start-BreakInterval.Duration;
        }
    }
}
