using System;
using Assets.QuabeRix.Modules.OEMs.Albevia.AlbeviaAlgorithm.Models;
using Assets.QuabeRix.Modules.OEMs.Albevia.DiveLogSamples.Models;

namespace Assets.QuabeRix.Modules.OEMs.Albevia.AlbeviaAlgorithm
{
    /// <summary>
    /// Per-sample model of bladder pressure, volume, temperature, air used and buoyancy, using the
    /// ideal gas law and an adiabatic approximation.
    /// </summary>
    public static class AlbeviaMode
    {
        private const float OneLiterAirG = 1.293f;
        private const float LitersPerAirMole = 22.4f;

        private const float Cp = 1.000f;
        private const float Cv = 0.718f;
        private const float R = 0.08206f;

        private const float RubberThermalConductivity = 0.5f;
        private const float BladderThickness = 0.002f;
        private const float BladderSurfaceArea = 69.3411f;

        private const float PumpingThreshold = 0.2f;
        private const float PurgingThreshold = 0.3f;

        public static void Init(AlbeviaModeData data, int interval, double initialBladderVolume, double sacRate, double initialWetsuitBuoyancy, double netBuoyancy, double waterDensity)
        {
            data.Interval = interval;
            data.InitialBladderVolume = initialBladderVolume;
            data.InitialWetsuitBuoyancy = initialWetsuitBuoyancy;
            data.NetBuoyancy = netBuoyancy;
            data.WaterDensity = waterDensity;

            // Integer division gives a one-minute window, for example interval 2 gives 30 samples.
            // An interval of 0 throws, and an interval above 60 gives an empty window.
            int dataWindowSizeSacRateInSamples = 60 / interval;
            int dataWindowSizePressureInSamples = 2;

            AlbeviaDataWindowUtil.InitDataWindow(data.SacRateDataWindow, dataWindowSizeSacRateInSamples, sacRate);
            // The pressure window is seeded with the SAC rate, not a pressure, until two real
            // readings replace it.
            AlbeviaDataWindowUtil.InitDataWindow(data.PressureDataWindow, dataWindowSizePressureInSamples, sacRate);

            data.BladderVolume = 0;
            data.WetsuitBuoyancy = 0;
            data.PumpStatus = AlbeviaPumpStatus.NONE;
            data.PressureInit = false;

            data.NeutralByoyancyBookmark = 0;
        }


        public static void ProcessSample(AlbeviaModeData data, int time, double depthInMeters, double pressureInBar, double ambientTemperatureInKelvin)
        {
            // Insert deltaP to the pressure list in case of dropped pressure data
            if (pressureInBar != -1)
            {
                AlbeviaDataWindowUtil.PushValueToDataWindow(data.PressureDataWindow, pressureInBar);
            }
            else
            {
                // Air Consumed
                double currAir = GetAirConsumed(data.SacRateDataWindow.Average, depthInMeters, data.Interval);
                // On a dropout before the first real reading, BladderVolume is still 0, which
                // divides by zero.
                double deltaP = currAir * (R * data.Temp) / data.BladderVolume;
                // The current Pressure is the delta of the last pressure.
                AlbeviaDataWindowUtil.PushValueToDataWindow(data.PressureDataWindow, AlbeviaDataWindowUtil.GetLastDataWindowValue(data.PressureDataWindow) - deltaP);
            }


            // First Sample Computation
            if (!data.PressureInit)
            {
                // Nothing is initialised until the first real reading, so earlier samples only
                // feed the window.
                if (pressureInBar != -1)
                {
                    data.InitialPressure = pressureInBar;
                    data.BladderVolume = data.InitialBladderVolume;
                    data.Temp = ambientTemperatureInKelvin;

                    data.Predive = true;

                    // PV = nRT, calculate how many mole of air inside bladder
                    data.N = (data.InitialPressure * data.InitialBladderVolume) / (R * data.Temp);
                    data.InitialN = data.N;
                    data.HasPreviousAir = false;

                    data.PressureInit = true;
                }
            }
            else
            {
                double deltaT = CalculateAmbientChangeInTemp(data, ambientTemperatureInKelvin);
                double currAir = GetAirConsumed(data.SacRateDataWindow.Average, depthInMeters, data.Interval);
                double deltaP = currAir * (R * data.Temp) / data.BladderVolume;

                // Calculate the volume
                // The current Pressure is the delta in the last Pressure.
                double currP = AlbeviaDataWindowUtil.GetLastDataWindowValue(data.PressureDataWindow) - deltaP;

                // V2 = V1 * (p1 / p2)^(gamma)
                double currBladderVolume = ComputeBladderVolume(data.InitialBladderVolume, currP, AlbeviaDataWindowUtil.GetFirstDataWindowValue(data.PressureDataWindow), data.BladderVolume);

                // PV = nRT, so T = PV/nR.
                double currT = (AlbeviaDataWindowUtil.GetFirstDataWindowValue(data.PressureDataWindow) * currBladderVolume) / (currP * data.BladderVolume) * data.Temp;

                double deltaPressure = AmbientPressureDifference(currP, AlbeviaDataWindowUtil.GetFirstDataWindowValue(data.PressureDataWindow), data.Temp, currT + deltaT, ambientTemperatureInKelvin);

                // Predive ends once the diver goes below 0.5 m
                data.Predive = data.Predive && depthInMeters < 0.5;

                // In case of dropped samples signal it properly to the user
                double pressureInBarToBeUsed = pressureInBar;
                // Checks the same -1 dropout marker with a tolerance.
                if (Math.Abs(pressureInBar - -1) < 0.001)
                {
                    data.PumpStatus = AlbeviaPumpStatus.DROPOUT;
                    pressureInBarToBeUsed = AlbeviaDataWindowUtil.GetLastDataWindowValue(data.PressureDataWindow);
                }
                // When the pressure difference is above the pumping threshold, Mode is Pumping
                else if (deltaPressure > PumpingThreshold * data.Interval)
                {
                    data.PumpStatus = AlbeviaPumpStatus.PUMPING;
                    data.BladderVolume = currBladderVolume;
                    data.Temp = currT;
                    data.HasPreviousAir = false;
                }
                // When the pressure difference is below the negative purging threshold, Mode is Purging
                else if (deltaPressure < -1 * PurgingThreshold * data.Interval)
                {
                    data.PumpStatus = AlbeviaPumpStatus.PURGING;
                    data.BladderVolume = currBladderVolume;
                    data.Temp = currT;
                    data.HasPreviousAir = false;
                }
                // Otherwise the bladder is neither pumping nor purging
                else
                {
                    data.PumpStatus = AlbeviaPumpStatus.NONE;
                    // CurrAir = p_0 * V_B / R T_b
                    data.CurrentAir = (AlbeviaDataWindowUtil.GetFirstDataWindowValue(data.PressureDataWindow) * data.BladderVolume) / (R * data.Temp);
                    // SAC only updates on two consecutive quiet samples after predive. Pumping,
                    // purging and predive reset that chain.
                    if (!data.Predive && data.HasPreviousAir)
                    {
                        data.Temp = Math.Pow((AlbeviaDataWindowUtil.GetFirstDataWindowValue(data.PressureDataWindow) / AlbeviaDataWindowUtil.GetLastDataWindowValue(data.PressureDataWindow)), 0.282f) * data.Temp; // gamma-1 was hardcoded
                        double dAir = data.PreviousAir - data.CurrentAir;
                        // Air used per sample times samples per minute, divided by absolute
                        // pressure, gives a surface rate.
                        AlbeviaDataWindowUtil.PushValueToDataWindow(data.SacRateDataWindow, (dAir * (60.0 / data.Interval)) / DepthToAbsoluteAtm(depthInMeters));
                    }
                    else
                    {
                        data.Temp = currT;
                    }

                    data.HasPreviousAir = true;
                    data.PreviousAir = data.CurrentAir;
                }

                // Convective change is applied after any branch resets Temp.
                data.Temp += deltaT;
                // The mole count is recomputed from the chosen pressure, so AirRemainingPercentage
                // follows it directly.
                data.N = (pressureInBarToBeUsed * data.BladderVolume) / (R * data.Temp);
            }
            
            // Calculate the Wetsuit Buoyancy
            double depthInAbsoluteAtm = DepthToAbsoluteAtm(depthInMeters);

            // Adds up to 0.10 while time is below 11, tapering to 0 from 11 on. For example, time
            // 6 gives 0.35.
            double safeChangeRate = 0.3 + Max(0, Min(0.10, (11.0 - time) / 100.0));

            // The wetsuit loses buoyancy as it gets compressed with depth
            data.WetsuitBuoyancy = 0.6 * data.InitialWetsuitBuoyancy + (safeChangeRate * data.InitialWetsuitBuoyancy / depthInAbsoluteAtm);
        }

        // This function calculates the temperature change resulting from convection on the surface of the bladder.
        private static double CalculateAmbientChangeInTemp(AlbeviaModeData data, double ambientTemp)
        {
            return -0.5 * (
                (data.Temp - ambientTemp) / BladderThickness) * // T diff / thickness
                BladderSurfaceArea * 
                data.Interval
             / (
                718.0 * 
                data.InitialBladderVolume * 
                data.InitialPressure * 
                1.29 // This is air
            );
        }

        /// <summary>
        /// Fresh-water approximation: 10 m of depth gives 2 atm.
        /// </summary>
        private static double DepthToAbsoluteAtm(double depth)
        {
            return 1.0 + (depth / 10.0);
        }

        private static double Max(double one, double two)
        {
            return one > two ? one : two;
        }
        private static double Min(double one, double two)
        {
            return one < two ? one : two;
        }

        private static double GetAirConsumed(double sacRate, double depth, int interval)
        {
            // SAC in litres per minute times ambient atm, scaled to one interval. For example, 20
            // at 10 m with 2 s gives 1.333.
            return (sacRate * DepthToAbsoluteAtm(depth)) / (60.0 / interval);
        }

        private static double ComputeBladderVolume(double initialBladderVolume, double pressurePrev, double pressureCurr, double volumePrev)
        {
            //p1 * V1 ^ (gamma) = p2 * V2 ^ (gamma) (in the form V2 = V1 * (p1 / p2)^(gamma)) -> Adiabatic process
            double newBladderVolume = volumePrev * (Math.Pow((pressurePrev / pressureCurr), Cv));

            // Block the bladder from expanding beyond its designed size. In real world would get strechedw
            if (newBladderVolume > initialBladderVolume)
            {
                return initialBladderVolume;
            }

            return newBladderVolume;
        }

        private static double AmbientPressureDifference(double pressurePrev, double pressureCurr, double tempPrev, double tempCurr, double ambientTemp)
        {
            // Ambient pressure at the start of the cycle
            double ambientPressurePrev = pressurePrev * (ambientTemp / tempPrev);

            // Ambient pressure at the end of the cycle = currP * (AmbientT / currT);
            return (pressureCurr * (ambientTemp / tempCurr)) - ambientPressurePrev;
        }

        public static double CalculateBuoyancy(AlbeviaModeData data)
        {
            // Zero when the bladder is at its initial volume, and negative as it shrinks.
            double bladderBuoyancy = -(data.InitialBladderVolume - data.BladderVolume) * data.WaterDensity;
            double airInVolume = AlbeviaModeAirRemainingL(data);
            double airBuoyancy = airInVolume * OneLiterAirG;
            double exposureSuitBuoyancy = data.WetsuitBuoyancy - data.InitialWetsuitBuoyancy;
            double totalBuoyancy = data.NetBuoyancy + bladderBuoyancy + exposureSuitBuoyancy + airBuoyancy;

            return totalBuoyancy;
        }

        // The buoyancy displayed to the user is the buoyancy since the last dive reset.
        private static double AlbeviaModeBuoyancy(AlbeviaModeData data)
        {
            return CalculateBuoyancy(data) - data.NeutralByoyancyBookmark;
        }

        public static double AlbeviaModeAirRemainingPercentage(AlbeviaModeData data)
        {
            // Divides by InitialN, which is 0 until the first real pressure reading.
            return (data.N / data.InitialN) * 100;
        }

        private static double AlbeviaModeAirRemainingL(AlbeviaModeData data)
        {
            // Moles used since initialisation times 22.4 L per mole.
            return (data.InitialN - data.N) * LitersPerAirMole;
        }

        private static void AlbeviaModeNeutralBuoyancy(AlbeviaModeData data)
        {
            data.NeutralByoyancyBookmark = CalculateBuoyancy(data);
        }
    }
}
