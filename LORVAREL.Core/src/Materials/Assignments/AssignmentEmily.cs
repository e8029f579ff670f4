/*
 * Read-only record of a finished assignment: its number, work period, breaks, service tasks,
 * disposal data, coupon, signing times, an optional GPS fix, and the customer's rating and
 * complaints. The constructor only copies its arguments into get-only properties. It performs no
 * checks, so null strings, lists or arrays are kept as given.
 */
using System;
using System.Collections.Generic;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Assignments;

namespace LORVAREL.Core.Materials.Assignments
{
    public class AssignmentEmily : IAssignmentEmily
    {
        public int AssignmentNumber { get; }
        public DateTime Start { get; }
        public DateTime End { get; }
        /// <summary>
        /// Holds the caller's own list, not a copy, so changes the caller makes after construction
        /// show up here.
        /// </summary>
        public List<DateTimeInterval> BreakList { get; }
        /// <summary>
        /// The array reference is kept as passed, so later element changes by the caller are
        /// visible here too.
        /// </summary>
        public Arbeitsposten[] ServiceTasks { get; }
        public string AssignmentDescription { get; }
        public string Tools { get; }
        public int BigBags { get; }
        public int Bag270 { get; }
        public DisposalLocation DisposalLocation { get; }
        public string DisposalNotes { get; }
        public string Notes { get; }
        public Gutscheincode Coupon { get; }

        public DateTime CustomerSignDate { get; }
        public DateTime? SatisfactionSignDate { get; }

        public DateTime EmployeeSign { get; }
        /// <summary>
        /// Location and GPSPrecision are nullable, so an assignment recorded without a GPS fix can
        /// keep both as null.
        /// </summary>
        public GPSTuple? Location { get; }
        public float? GPSPrecision { get; }
        public int CustomerRating { get; }
        public string Complaints { get; }

        /// <summary>
        /// The parameter order differs from the property order: coupon comes before serviceTasks,
        /// toolsString fills Tools, and precision fills GPSPrecision.
        /// </summary>
        public AssignmentEmily(int assignmentNumber, DateTime start, DateTime end, List<DateTimeInterval> breakList, Gutscheincode coupon, Arbeitsposten[] serviceTasks, string assignmentDescription, string toolsString, int bigbags, int bag270, DisposalLocation disposalLocation, string disposalNotes, string notes, DateTime customerSignDate, DateTime employeeSign, GPSTuple? location, float? precision, int customerRating, string complaints)
        {
            AssignmentNumber = assignmentNumber;
            Start = start;
            End = end;
            BreakList = breakList;
            Coupon = coupon;
            ServiceTasks = serviceTasks;
            AssignmentDescription = assignmentDescription;
            Tools = toolsString;
            Notes = notes;
            BigBags = bigbags;
            Bag270 = bag270;
            DisposalLocation = disposalLocation;
            DisposalNotes = disposalNotes;
            CustomerSignDate = customerSignDate;
            EmployeeSign = employeeSign;
            Location = location;
            GPSPrecision = precision;
            CustomerRating = customerRating;
            Complaints = complaints;
        }
    }
}
