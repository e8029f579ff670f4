/*
 * Pairs two customer ids with their distance matrix result, and rejects a pair naming the same
 * customer unless its A-to-B distance is zero.
 */
namespace LORVAREL.Core.Values
{
	public class DistanceCustomerToCustomer
	{
		public int CustomerA { get; }
		public int CustomerB { get; }
		public DistanceMatrixResult Matrix { get; }

		public DistanceCustomerToCustomer(int customerA, int customerB, DistanceMatrixResult matrix)
		{
			if (customerA == customerB && !matrix.IsZero) {
				throw new System.ArgumentException("Same customer but non-zero distance");
			}

			CustomerA = customerA;
			CustomerB = customerB;
			Matrix = matrix;
		}
	}
}
