/*
 * Async lookups of vacations only: one by id, or all for a user or for an office.
 */
using LORVAREL.Core.Materials.Note;
using LORVAREL.Core.Materials.WorkTime;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LORVAREL.Core.Materials.Vacation
{
	public interface IVacationDB
	{
		Task<VacationData> GetVacation( int id );
		Task<List<VacationData>> GetVacationsForUser( int user );
		Task<List<VacationData>> GetVacationsForOffice( int office );
	}
}
