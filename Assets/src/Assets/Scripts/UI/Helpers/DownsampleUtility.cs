/*
 * Reduces a point series to threshold points with the largest-triangle-three-buckets method, with
 * one overload for double pairs and one for Vector2 that follow the same steps. The first and last
 * points are always kept. The points between them are split into threshold - 2 buckets, and from
 * each bucket the method keeps the point that forms the largest triangle with the previously kept
 * point and the average of the next bucket. When threshold is 0 or at least the point count, the
 * input list itself is returned, not a copy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.Helpers
{
    public class DownsampleUtility
    {
        public static List<Tuple<double, double>> LargestTriangleThreeBuckets(List<Tuple<double, double>> data, int threshold)
        {
            int dataLength = data.Count;
            if (threshold >= dataLength || threshold == 0)
            {
                return data;
            }

            var sampled = new List<Tuple<double, double>>(threshold);

            // Buckets can have a fractional width. With 10 points and threshold 5, every is 8/3,
            // and the starts floor(0)+1, floor(2.67)+1, floor(5.33)+1 and floor(8)+1 give the
            // buckets [1,3), [3,6) and [6,9). A threshold of 1 or 2 runs no bucket and returns
            // just the first and last points.
            var every = (double)(dataLength - 2) / (threshold - 2);

            int lastSelectedIdx = 0;
            var maxAreaPoint = new Tuple<double, double>(0, 0);
            int maxAreaPointIdx = 0;

            sampled.Add(data[lastSelectedIdx]);

            for (int i = 0; i < threshold - 2; i++)
            {
                double avgX = 0;
                double avgY = 0;

                int rangeStart = (int)(Math.Floor((i + 1) * every) + 1);
                // This is the next bucket, whose averaged point is the third corner of each
                // triangle. For the last bucket it is clipped to dataLength and holds only the
                // final point: 10 points with threshold 4 give the range [9,10).
                int rangeEnd = (int)(Math.Floor((i + 2) * every) + 1);

                rangeEnd = rangeEnd < dataLength ? rangeEnd : dataLength;
                double range = rangeEnd - rangeStart;

                for (; rangeStart < rangeEnd; rangeStart++)
                {
                    avgX += data[rangeStart].Item1;
                    avgY += data[rangeStart].Item2;
                }

                avgX /= range;
                avgY /= range;

                // This is the current bucket, whose points are the candidates.
                int rangeIdx = (int)Math.Floor(i * every) + 1;
                int rangeEndIdx = (int)Math.Floor((i + 1) * every) + 1;

                double pointX = data[lastSelectedIdx].Item1;
                double pointY = data[lastSelectedIdx].Item2;

                // Starting below zero lets a zero-area candidate still be chosen; on ties the
                // earliest point wins because the test is strict.
                double maxArea = -1;

                for (; rangeIdx < rangeEndIdx; rangeIdx++)
                {
                    // The triangle's area, taken as half the absolute cross product of the vectors
                    // from the last kept point to the next bucket's average and to the candidate.
                    double area = Math.Abs((pointX - avgX) * (data[rangeIdx].Item2 - pointY) - (pointX - data[rangeIdx].Item1) * (avgY - pointY)) * 0.5;
                    if (area > maxArea)
                    {
                        maxArea = area;
                        maxAreaPoint = data[rangeIdx];
                        maxAreaPointIdx = rangeIdx;
                    }
                }

                sampled.Add(maxAreaPoint);

                // The next triangle is anchored on this pick, so each choice depends on the one
                // before it.
                lastSelectedIdx = maxAreaPointIdx;
            }

            sampled.Add(data[dataLength - 1]);

            return sampled;
        }

        /// <summary>
        /// Same steps on Vector2: coordinates are summed as double, and the kept points are the
        /// input's own values.
        /// </summary>
        public static List<Vector2> LargestTriangleThreeBuckets(List<Vector2> data, int threshold)
        {
            int dataLength = data.Count;
            if (threshold >= dataLength || threshold == 0)
            {
                return data;
            }

            var sampled = new List<Vector2>(threshold);

            var every = (double)(dataLength - 2) / (threshold - 2);

            int lastSelectedIdx = 0;
            Vector2 maxAreaPoint = new Vector2(0, 0);
            int maxAreaPointIdx = 0;

            sampled.Add(data[lastSelectedIdx]);

            for (int i = 0; i < threshold - 2; i++)
            {
                double avgX = 0;
                double avgY = 0;

                int rangeStart = (int)(Math.Floor((i + 1) * every) + 1);
                int rangeEnd = (int)(Math.Floor((i + 2) * every) + 1);

                rangeEnd = rangeEnd < dataLength ? rangeEnd : dataLength;
                double range = rangeEnd - rangeStart;

                for (; rangeStart < rangeEnd; rangeStart++)
                {
                    avgX += data[rangeStart].x;
                    avgY += data[rangeStart].y;
                }

                avgX /= range;
                avgY /= range;

                int rangeIdx = (int)Math.Floor(i * every) + 1;
                int rangeEndIdx = (int)Math.Floor((i + 1) * every) + 1;

                double pointX = data[lastSelectedIdx].x;
                double pointY = data[lastSelectedIdx].y;

                double maxArea = -1;

                for (; rangeIdx < rangeEndIdx; rangeIdx++)
                {
                    double area = Math.Abs((pointX - avgX) * (data[rangeIdx].y - pointY) - (pointX - data[rangeIdx].x) * (avgY - pointY)) * 0.5;
                    if (area > maxArea)
                    {
                        maxArea = area;
                        maxAreaPoint = data[rangeIdx];
                        maxAreaPointIdx = rangeIdx;
                    }
                }

                sampled.Add(maxAreaPoint);

                lastSelectedIdx = maxAreaPointIdx;
            }

            sampled.Add(data[dataLength - 1]);

            return sampled;
        }
    }
}
