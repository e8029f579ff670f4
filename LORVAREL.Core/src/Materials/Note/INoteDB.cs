/*
 * Internal database contract that merges the absence, assignment, data traffic, error,
 * reimbursement, vacation and worktime stores under IDatabase, and adds a note lookup by id.
 */
using LORVAREL.Core.Materials.Absence;
using LORVAREL.Core.Materials.Assignments;
using LORVAREL.Core.Materials.Data;
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Materials.Reimbursement;
using LORVAREL.Core.Materials.Vacation;
using LORVAREL.Core.Materials.WorkTime;
using System.Threading.Tasks;

namespace LORVAREL.Core.Materials.Note
{
	internal interface INoteDB : IDatabase,
		IAbsenceDB, IAssignmentDB, IDataTrafficDB, IErrorDB, IReimbursementDB, IVacationDB, IWorktimeDB
	{
		Task<NoteData> GetNote( int id );
	}
}
