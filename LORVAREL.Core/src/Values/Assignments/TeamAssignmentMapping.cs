/*
 * Immutable link between an assignment ID, a team ID and an int array named TeamAssignments; the
 * constructor rejects a null array with ArgumentNullException and stores the caller's array
 * reference as given.
 */
using System;

namespace LORVAREL.Core.Values.Assignments
{
    using System.Reflection;
    using SQLite;





    [Obfuscation(Exclude=true)]
    public class TeamAssignmentMapping
    {
        public int AssignmentID { get; }
        public int TeamID { get; }

        public int[] TeamAssignments { get; }

        public TeamAssignmentMapping(int assignmentID, int teamID, int[] teamAssignments)
        {
            this.AssignmentID = assignmentID;
            this.TeamID = teamID;
            this.TeamAssignments = teamAssignments ?? throw new ArgumentNullException(nameof(teamAssignments));
        }
    }
}
