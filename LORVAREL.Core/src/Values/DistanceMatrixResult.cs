/*
 * Holds travel duration and distance in both directions between two points, with a shared NoInfo
 * instance that stands for missing data.
 */
namespace LORVAREL.Core.Values
{
	public class DistanceMatrixResult
	{

		/// <summary>
		/// This is a reference comparison, so only NoInfo itself is unknown; a new result built
		/// from four -1 values is not.
		/// </summary>
		public bool IsUnknown => this == NoInfo;

		/// <summary>
		/// Only the A-to-B distance is checked; the B-to-A values play no part.
		/// </summary>
		public bool IsZero => AB_distance == 0;

		public double AB_duration { get; }
		public double AB_distance { get; }
		public double BA_duration { get; }
		public double BA_distance { get; }

		public DistanceMatrixResult(double aB_duration, double aB_distance, double bA_duration, double bA_distance)
		{
			AB_duration = aB_duration;
			AB_distance = aB_distance;
			BA_duration = bA_duration;
			BA_distance = bA_distance;
		}

		public static readonly DistanceMatrixResult NoInfo = new DistanceMatrixResult(-1, -1, -1, -1);

		/// <summary>
		/// Swaps the directions, so (1, 2, 3, 4) becomes (3, 4, 1, 2); transposing NoInfo returns a
		/// new object that IsUnknown reports as false.
		/// </summary>
		public DistanceMatrixResult Transpose()
		{
			return new DistanceMatrixResult(this.BA_duration,
			                                this.BA_distance,
			                                this.AB_duration,
			                                this.AB_distance);
		}
	}
}
