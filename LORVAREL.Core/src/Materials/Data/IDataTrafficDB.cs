/*
 * Async store for monthly data traffic items: fetch one by month, list all, and save or delete,
 * each write returning an int.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LORVAREL.Core.Materials.Data
{
	public interface IDataTrafficDB
	{
		Task<DataTrafficItem> GetDataTrafficItem( DateTime month );
		Task<List<DataTrafficItem>> GetDataTrafficItems();
		Task<int> Save( DataTrafficItem item );
		Task<int> Delete( DataTrafficItem item );
	}
}
