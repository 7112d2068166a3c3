/*
 * Distance metrics over points given as double arrays, including point-to-box distance.
 */
namespace KDTree
{
	public interface DistanceFunctions
	{
		double Distance (double[] p1, double[] p2);
		double DistanceToRectangle (double[] point, double[] min, double[] max);
	}
}
