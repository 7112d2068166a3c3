/*
 * Declares a struct with no fields and two private methods with empty bodies.
 */
namespace Assets.OxyPlot.Scripts.VectrocityOxyplot.Foundation
{
	using global::OxyPlot;


	
	public struct AiDataPoint
	{
		private void Start()
		{
		}


		private void Update()
		{
		}
	}
}
