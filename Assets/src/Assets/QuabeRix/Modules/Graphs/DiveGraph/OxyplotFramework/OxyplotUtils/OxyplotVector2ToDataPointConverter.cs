/*
 * Converts Unity Vector2 points to OxyPlot data points, either as a single list or as a list of
 * lists. Each float x and y is widened to double, and the order and nesting of the input are kept.
 */
using System.Collections.Generic;
using OxyPlot;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.OxyplotUtils
{
    public static class OxyplotVector2ToDataPointConverter
    {
        public static List<DataPoint> ConvertVector2ListToDataPointList(List<Vector2> vector2List)
        {
            List<DataPoint> points = new List<DataPoint>();
            foreach (Vector2 vector2 in vector2List)
            {
                points.Add(new DataPoint(vector2.x, vector2.y));
            }

            return points;
        }

        public static List<List<DataPoint>> ConvertListOfVector2ListsToListOfDataPointLists(List<List<Vector2>> vector2List)
        {
            List<List<DataPoint>> points = new List<List<DataPoint>>();
            // Each inner list becomes its own new list, so empty inner lists stay empty and the
            // outer count matches the input.
            foreach (List<Vector2> vector2Lists in vector2List)
            {
                List<DataPoint> pointList = new List<DataPoint>();
                for (int i = 0; i < vector2Lists.Count; i++)
                {
                    pointList.Add(new DataPoint(vector2Lists[i].x, vector2Lists[i].y));
                    
                }
                points.Add(pointList);
            }

            return points;
        }

    }
}
