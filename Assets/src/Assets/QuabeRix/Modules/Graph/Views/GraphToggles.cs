/*
 * Forwards initialisation and validity updates from one place to every toggle field in the
 * serialized array, in array order.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.QuabeRix.Modules.Graph.Models;
using GraphSeriesType = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;

namespace Assets.QuabeRix.Modules.Graph.Views
{
	public class GraphToggles : MonoBehaviour
	{
		[SerializeField] private GraphToggleField[] _graphToggleFields;

		public void InitializeToggles(GraphView graphView)
		{
			foreach (var graphToggleField in _graphToggleFields)
			{
				graphToggleField.Initialize(graphView);	
			}
		}

		/// <summary>
		/// Fields whose series type is absent from the map are shown.
		/// </summary>
		public void EnableTogglesFromValidityMap(Dictionary<GraphSeriesType, bool> validityMap)
		{
			foreach (var graphToggleField in _graphToggleFields)
			{
				graphToggleField.SetAsValidToggle(validityMap);	
			}
		}
	}
}
