/*
 * Call CreateReferencedDiveData first, then PopulateRefDataFromWayPoints, whose waypoint values
 * override the defaults set in the first step.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.QuabeRix.Modules.UDDF.UDDFImport.ImportUtils;
using uddf_3_2_3;

namespace Assets.QuabeRix.Modules.UDDF.UDDFImport.UDDFReferencedDiveData
{
    /// <summary>
    /// Gathers what a dive references elsewhere in the UDDF document (computer, rebreathers, deco
    /// model, gas mixes, tanks) and what its waypoints carry (dive mode, sample rate, CNS, last stop,
    /// lowest temperature).
    /// </summary>
    public static class ReferencedUDDFDiveDataPopulator
    {
        public static ReferencedUDDFDiveData CreateReferencedDiveData(uddf uddf, diveType dive)
        {
            // Fetched once and cast both ways, so at most one of the Buehlmann and VPM fields is
            // non-null.
            var decoModel = UDDFDecoModelImportData.GetDecoModelData(uddf, dive);
            // Gas mixes are keyed by id, skipping null mixes and null ids and keeping the first of
            // any duplicate ids. Missing gas definitions, tanks or tank data become empty arrays.
            // Dive mode starts as open circuit, and lowest temperature starts as the after-dive
            // value or 0.
            return new ReferencedUDDFDiveData
            {
                diveComputer = UDDFDiverDetailsImporter.GetDiveComputer(uddf, dive),
                Rebreathers = UDDFDiverDetailsImporter.GetDiveRebreatherTypes(uddf, dive),
                BuehlmannDecoModel = decoModel as buehlmannType,
                VpmDecoModel = decoModel as vpmType,
                GasMixes = (uddf?.gasdefinitions ?? new mixType[0])
                    .Where(mix => mix?.id != null)
                    .GroupBy(mix => mix.id)
                    .ToDictionary(group => group.Key, group => group.First()),
                Tanks = dive?.informationbeforedive?.equipmentused?.link
                    .MatchLinkToReferenceData(uddf?.diver?.owner?.equipment?.tank) ?? new tankType[0],
                tankData = dive?.tankdata ?? new tankdataType[0],
                DiveMode = divemodeType.opencircuit,
                LowestTemperature = dive?.informationafterdive?.lowesttemperature ?? 0f,
            };
        }

        public static void PopulateRefDataFromWayPoints(ReferencedUDDFDiveData refData, waypointType[] wayPoints)
        {
            // Null or empty waypoints leave every field as it was.
            if (wayPoints == null || wayPoints.Length == 0) return;

            var firstMode = wayPoints.FirstOrDefault(point => point.divemode != null && point.divemode.typeSpecified);
            if (firstMode != null) refData.DiveMode = firstMode.divemode.type;

            if (wayPoints.Length > 1)
            {
                // Taken from the first two waypoints only and truncated, e.g. times 0 and 10.5
                // give 10.
                refData.SampleRateSeconds = (int)(wayPoints[1].divetime - wayPoints[0].divetime);
            }

            var cnsPoints = wayPoints.Where(point => point.cnsSpecified).ToList();
            if (cnsPoints.Count > 0)
            {
                // Start and end CNS come from the first and last waypoints that specify one.
                refData.StartCNS = cnsPoints.First().cns;
                refData.EndCNS = cnsPoints.Last().cns;
            }

            // Only mandatory stops deeper than zero count; the last such stop in waypoint order
            // gives the depth.
            var stops = wayPoints.Where(point => point.decostop != null)
                .SelectMany(point => point.decostop)
                .Where(stop => stop.kind == waypointTypeDecostopKind.mandatory && stop.decodepth > 0)
                .ToList();
            if (stops.Count > 0) refData.LastStopDepth = stops.Last().decodepth;

            // The minimum of the positive temperature samples replaces the after-dive value;
            // non-positive samples are ignored.
            var temperatures = wayPoints.Where(point => point.temperatureSpecified && point.temperature > 0)
                .Select(point => point.temperature).ToList();
            if (temperatures.Count > 0) refData.LowestTemperature = temperatures.Min();
        }
    }
}
