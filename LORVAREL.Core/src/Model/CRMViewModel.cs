/*
 * Holds a settable list of customers and has no logic of its own.
 */
using LORVAREL.Core.Materials.Customer;
using System.Collections.Generic;

namespace LORVAREL.Core.Model
{
	public class CRMViewModel
	{
		public List<Customer> Customers
		{
			get;
			set;
		}
		public CRMViewModel()
		{
		}
	}
}
