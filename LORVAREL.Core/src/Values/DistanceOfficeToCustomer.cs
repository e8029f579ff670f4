/*
 * Pairs one customer id with a distance matrix result, with no checks on either.
 */
namespace LORVAREL.Core.Values
{
	public class DistanceOfficeToCustomer
	{
		public int Customer { get; }
		public DistanceMatrixResult Matrix { get; }

		public DistanceOfficeToCustomer(int customer, DistanceMatrixResult matrix)
		{
			Customer = customer;
			Matrix = matrix;
		}
	}
}
