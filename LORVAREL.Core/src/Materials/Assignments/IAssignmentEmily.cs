/*
 * Read-only view of one assignment's record: work times and breaks, tasks, tools, bag counts,
 * disposal data, notes, coupon, signature dates, GPS location and customer feedback.
 */
using LORVAREL.Core.Materials.Customer;
using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Assignments;
using LORVAREL.Core.Values.Employee;
using System;
using System.Collections.Generic;

namespace LORVAREL.Core.Materials.Assignments
{
	public interface IAssignmentEmily
	{
		int AssignmentNumber { get; }
		DateTime Start { get; }
		DateTime End { get; }
		List<DateTimeInterval> BreakList { get; }
		Arbeitsposten[] ServiceTasks { get; }
		string AssignmentDescription { get; }
		string Tools { get; }
		int BigBags { get; }
		int Bag270 { get; }
		DisposalLocation DisposalLocation { get; }
		string DisposalNotes { get; }
		string Notes { get; }
		Gutscheincode Coupon { get; }
		DateTime CustomerSignDate { get; }
		/// <summary>
		/// Unlike CustomerSignDate, this date is nullable.
		/// </summary>
		DateTime? SatisfactionSignDate { get; }
		DateTime EmployeeSign { get; }
		/// <summary>
		/// Location and GPSPrecision are both nullable and can be absent.
		/// </summary>
		GPSTuple? Location { get; }
		float? GPSPrecision { get; }
		int CustomerRating { get; }
		string Complaints { get; }
	}
}
