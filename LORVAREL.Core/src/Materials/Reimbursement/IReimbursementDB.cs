/*
 * Async store that lists a user's reimbursements and saves or deletes one, with writes returning
 * an int.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LORVAREL.Core.Materials.Reimbursement
{
	public interface IReimbursementDB
	{
		Task<List<ReimbursementData>> GetReimbursements( int user );
		Task<int> Save( ReimbursementData item );
		Task<int> Delete( ReimbursementData item );
	}
}
