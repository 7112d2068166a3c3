/*
 * Estimates the time left from up to 100 recent (time, percent) samples, using the average rate
 * between the oldest and the newest kept sample.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.UI.Helpers
{
    public class RemainingTimeEstimater
    {
        public const int MAX_SAMPLES = 100;
        public const int MIN_SAMPLES = 5;

        private readonly List<(DateTime, float)> _samples = new List<(DateTime, float)>();

        public void AddDataPoint(float percentComplete, DateTime whenItOccurred)
        {
            _samples.Add((whenItOccurred, percentComplete));
            // Once the window is full the oldest sample is dropped, so the rate reflects only the
            // latest 100 points.
            if (_samples.Count > MAX_SAMPLES)
            {
                _samples.RemoveAt(0);
            }
        }

        public TimeSpan GetEta()
        {
            if (_samples.Count < MIN_SAMPLES)
            {
                return TimeSpan.MaxValue;
            }

            double timeRemainingInSeconds = 100f - _samples[_samples.Count - 1].Item2;

            // For example, 10 at the oldest sample and 40 thirty seconds later give 1 per second,
            // and the 60 still to go gives 60 seconds. Samples are taken in list order, so they
            // must arrive in time order. Equal times with no progress give NaN, which the negated
            // comparison below also rejects.
            double percentPerSecond = (_samples[_samples.Count-1].Item2 - _samples[0].Item2)
                / (_samples[_samples.Count - 1].Item1 - _samples[0].Item1).TotalSeconds;

            if (!(percentPerSecond > 0) || double.IsInfinity(percentPerSecond))
            {
                // MaxValue also signals that no usable rate could be measured.
                return TimeSpan.MaxValue;
            }

            return TimeSpan.FromSeconds((int)(timeRemainingInSeconds / percentPerSecond));
        }

        public void Clear()
        {
            _samples.Clear();
        }
    }
}
