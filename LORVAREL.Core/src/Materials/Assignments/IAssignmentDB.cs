/*
 * Async data access for assignment records: arrivals per date, team assignments under a root
 * assignment, packing list items, tools, pictures, audio, employee details, incomplete and
 * complete work, and flow pressure and tree control readings. Lookups take an int id, assignment,
 * user or office number; each Save overload picks its target by parameter type and returns an int.
 */
using LORVAREL.Core.Materials.Office;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LORVAREL.Core.Materials.Assignments
{
	public interface IAssignmentDB
	{
		Task<List<AssignmentTimeData>> GetArrivals( DateTime date );

		Task<int> DeleteOfflineAssignment( int assignmentID );

		Task<List<LORVAREL.Core.Materials.Offline.OfflineTeamAssignment>> GetTeamAssignments( int rootAssignment );

		Task<List<PackingListItem>> GetPackingListItem( int employee, DateTime date );
		Task<int> Save( PackingListItem item );

		Task<ToolData> GetTool( int id );
		Task<List<ToolData>> GetTools( int office );

		Task<List<SelectedToolData>> GetSelectedTools( int assignmentID );

		Task<Materials.Media.PicturesItem> GetPicture( int id );
		Task<List<Materials.Media.PicturesItem>> GetPicturesForAssignment( int assignmentID );
		Task<List<Materials.Media.PicturesItem>> GetUserPictures( int user );
		Task<List<Materials.Media.PicturesItem>> GetOfficePictures( int office );

		Task<List<Materials.Media.AudioData>> GetAssignmentAudios( int assignment );

		Task<WorkEmployeeDetails> GetEmployeeDetails( int assignmentID );
		/// <summary>
		/// Unlike the other lookups, this list is keyed by a string document id.
		/// </summary>
		Task<List<WorkEmployeeDetails>> GetEmployeeDetailsList( string documentID );
		Task<int> Save( WorkEmployeeDetails details );

		Task<IncompleteWork> GetIncompleteFromAssignmentID( int assignmentID );
		Task<int> Save( IncompleteWork incomplete );

		Task<CompleteWork> GetCompleteFromAssignmentID( int assignmentID );

		/// <summary>
		/// getIgnored defaults to false when the caller leaves it out.
		/// </summary>
		Task<List<CompleteWork>> GetCompleteUnsynchronized( bool getIgnored = false );

		Task<List<CompleteWork>> GetCompleteAfter( DateTime time );

		Task<int> Save( CompleteWork complete );

		/// <summary>
		/// Flow pressure and tree control each offer the same four lookups: by record id,
		/// assignment, user and office.
		/// </summary>
		Task<FlowPressureData> GetFlowPressure( int id );
		Task<List<FlowPressureData>> GetFPForAssignment( int assignmentID );
		Task<List<FlowPressureData>> GetFPForUser( int user );
		Task<List<FlowPressureData>> GetFPForOffice( int office );

		Task<TreeControlData> GetTreeControl( int id );
		Task<List<TreeControlData>> GetTCForAssignment( int assignmentID );
		Task<List<TreeControlData>> GetTCForUser( int user );
		Task<List<TreeControlData>> GetTCForOffice( int office );
	}
}
