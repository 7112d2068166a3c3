/*
 * Finds the dive computer and the rebreathers a dive used by matching its equipment-used links
 * against the owner's equipment lists. The computer is null when nothing matches. The rebreather
 * array is null when the dive has no equipment-used element and empty when nothing matches.
 */
using uddf_3_2_3;

namespace Assets.QuabeRix.Modules.UDDF.UDDFImport.ImportUtils
{
    public static class UDDFDiverDetailsImporter
    {
        public static equipmentPieceType GetDiveComputer(uddf uddf, diveType dive)
        {
            var diveComputerLinks = dive?.informationbeforedive?.equipmentused?.link;
            var diveComputers = uddf?.diver?.owner?.equipment?.divecomputer;
            return diveComputerLinks.MatchLinkToReferencedData(diveComputers);
        }

        public static rebreatherType[] GetDiveRebreatherTypes(uddf uddf, diveType dive)
        {
            return dive?.informationbeforedive?.equipmentused?.link.MatchLinkToReferenceData(uddf?.diver?.owner?.equipment?.rebreather);
        }
    }
}
