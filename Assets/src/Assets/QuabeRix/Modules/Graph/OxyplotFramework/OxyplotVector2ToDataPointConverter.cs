/*
 * Converts Unity Vector2 points into OxyPlot DataPoint lists, widening each float x and y to
 * double and keeping the point order; the nested variant keeps the grouping of the inner lists.
 */
using OxyPlot;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph.OxyplotFramework
{
    public static class OxyplotVector2ToDataPointConverter
    {
        public static List<DataPoint> ConvertVector2ListToDataPointList(List<Vector2> vector2List)
        {
            // The global:: prefix makes OxyPlot refer to the library's root namespace, not the
            // Assets.OxyPlot namespace that is visible from here.
            var dataPointList = new List<global::OxyPlot.DataPoint>();
            foreach (var point in vector2List)
            {
                dataPointList.Add(new global::OxyPlot.DataPoint(point.x, point.y));
            }

            return dataPointList;
        }

        public static List<List<DataPoint>> ConvertListOfVector2ListsToListOfDataPointLists(List<List<Vector2>> vector2List)
        {
            // New lists are built, so later edits to the Vector2 input do not reach the returned
            // points. An empty inner list yields an empty inner list.
            var listOfDataPointLists = new List<List<global::OxyPlot.DataPoint>>();
            foreach (var insideList in vector2List)
            {
                var dataPointList = new List<global::OxyPlot.DataPoint>();
                for (int index = 0; index < insideList.Count; index++)
                {
                    dataPointList.Add(new global::OxyPlot.DataPoint(insideList[index].x, insideList[index].y));
                }

                listOfDataPointLists.Add(dataPointList);
            }

            return listOfDataPointLists;
        }
    }
}
