/*
 * Maintains a fixed-length window of doubles with a running sum and average. InitDataWindow sizes
 * the window and fills every slot with a default value. Each push adds a value at index 0 and
 * drops the oldest, keeping Sum and Average current without re-adding the list.
 */
using System.Linq;
using Assets.QuabeRix.Modules.OEMs.Albevia.AlbeviaAlgorithm.Models;

namespace Assets.QuabeRix.Modules.OEMs.Albevia.AlbeviaAlgorithm
{
    public static class AlbeviaDataWindowUtil
    {
        public static void InitDataWindow(AlbeviaDataWindowModel window, int size, double sacRate)
        {
            window.Sum = 0;
            window.DefaultData = sacRate;
            window.DataWindow = new System.Collections.Generic.List<double>(new double[size]);
            ResetDataWindow(window);
        }

        private static void ResetDataWindow(AlbeviaDataWindowModel window)
        {
            for (int i = 0; i < window.DataWindow.Count; i++)
            {
                window.DataWindow[i] = window.DefaultData;
            }

            // Sum is set directly here, and pushes only adjust it from then on.
            window.Sum = window.DataWindow.Count * window.DefaultData;
            UpdateDataWindowAverageValue(window);
        }

        public static void UpdateDataWindowAverageValue(AlbeviaDataWindowModel window)
        {
            window.Average = window.Sum / window.DataWindow.Count;
        }

        // Shifts values in the data window, removes the last value
        // And inserts the new data in the head
        public static void PushValueToDataWindow(AlbeviaDataWindowModel window, double data)
        {
            // Example with three slots of 2 (Sum 6): pushing 5 gives [5,2,2] and Sum 6+5-2=9, so
            // Average is 3. After the Insert, Last() is the oldest value, which is the one
            // removed.
            window.Sum += data;
            window.DataWindow.Insert(0, data);
            window.Sum -= window.DataWindow.Last();
            window.DataWindow.RemoveAt(window.DataWindow.Count - 1);
            UpdateDataWindowAverageValue(window);
        }

        public static double GetLastDataWindowValue (AlbeviaDataWindowModel window)
        {
            return window.DataWindow.LastOrDefault();
        }

        public static double GetFirstDataWindowValue (AlbeviaDataWindowModel window)
        {
            // Throws on an empty window, while the LastOrDefault read above returns 0 instead.
            return window.DataWindow[0];
        }
    }
}
