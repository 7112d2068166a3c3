/*
 * Collects angles one at a time and calculates a smoothed angle from them.
 */
namespace Mapbox.Unity.Location
{
	public interface IAngleSmoothing
	{
		void Add(double angle);
		double Calculate();
	}
}
