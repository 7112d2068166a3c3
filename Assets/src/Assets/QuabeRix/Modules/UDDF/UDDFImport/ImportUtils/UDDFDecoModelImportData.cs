/*
 * Reads which decompression model a UDDF dive refers to and maps it to a small integer.
 * GeDecoModelId scans the dive's pre-dive links for the first ref that contains a known model id.
 * GetDecoModelInt lowercases that ref and maps it to 0, 1, 2, 3 or -1. GetDecoModelData uses both
 * results to return the matching model object from the document, and DecoModelToUDDFString maps
 * the integers back to ids.
 */
using System.Linq;
using Castle.Core.Internal;
using uddf_3_2_3;

namespace Assets.QuabeRix.Modules.UDDF.UDDFImport.ImportUtils
{
    public static class UDDFDecoModelImportData
    {
        #region Fields

        private const string DECO_MODEL_CONTAIN_BUEHL_ZHL16 = "buehlmann-zhl16";
        private const string DECO_MODEL_CONTAIN_BUEHL = "buehl";
        private const string DECO_MODEL_CONTAIN_ZHL16C = "zhl16c";
        private const string DECO_MODEL_CONTAIN_ZHL16B = "zhl16b";
        private const string DECO_MODEL_CONTAIN_VPM = "vpm";
        private const string DECO_MODEL_CONTAIN_VPMB = "vpmb";
        private const string DECO_MODEL_CONTAIN_VPMGS = "vpm-gs";
        private const string DECO_MODEL_CONTAIN_VPMGF = "vpm-gf";
        private const string DECO_MODEL_CONTAIN_RGBM = "rgbm";
        private const string DECO_MODEL_CONTAIN_DCIEM = "dciem";

        /// <summary>
        /// Link refs are searched for these ids with a case-sensitive Contains. zhl16b is not
        /// listed, so a ref whose only known id is zhl16b is never picked, even though
        /// GetDecoModelInt would map it to 0.
        /// </summary>
        private static string[] DecoModelIdPossibilities =
        {
            DECO_MODEL_CONTAIN_BUEHL_ZHL16, DECO_MODEL_CONTAIN_BUEHL, DECO_MODEL_CONTAIN_ZHL16C, DECO_MODEL_CONTAIN_VPM,
            DECO_MODEL_CONTAIN_VPMB, DECO_MODEL_CONTAIN_VPMGS, DECO_MODEL_CONTAIN_VPMGF, DECO_MODEL_CONTAIN_RGBM,
            DECO_MODEL_CONTAIN_DCIEM
        };

        #endregion

        #region Public API

        /// <summary>
        ///     Translate a deco model integer to the UDDF representation
        /// </summary>
        public static string DecoModelToUDDFString(int model)
        {
            // Each value maps to an id that GetDecoModelInt reads back as the same value.
            switch (model)
            {
                case 0:
                    return DECO_MODEL_CONTAIN_ZHL16C;
                case 1:
                    return DECO_MODEL_CONTAIN_VPM;
                case 2:
                    return DECO_MODEL_CONTAIN_VPMGF;
                case 3:
                    return DECO_MODEL_CONTAIN_DCIEM;
                default:
                    // Any other value, including -1, gives an empty string.
                    return string.Empty;
            }
        }

        /// <summary>
        ///     Get the deco model integer for the dive, matched against DecoModelIdPossibilities
        /// </summary>
        public static int GetDecoModelInt(diveType dive)
        {
            // The ref is matched case-insensitively by the id it contains, as GeDecoModelId found
            // it, so "buehlmann-zhl16-gf" maps to 0. The vpm-gs and vpm-gf ids are tried before vpm.
            var decoId = GeDecoModelId(dive);

            if (decoId.ToLower().Contains(DECO_MODEL_CONTAIN_BUEHL_ZHL16))
                return 0;
            if (decoId.ToLower().Contains(DECO_MODEL_CONTAIN_BUEHL))
                return 0;
            if (decoId.ToLower().Contains(DECO_MODEL_CONTAIN_ZHL16C))
                return 0;
            if (decoId.ToLower().Contains(DECO_MODEL_CONTAIN_ZHL16B))
                return 0;
            if (decoId.ToLower().Contains(DECO_MODEL_CONTAIN_VPMGS))
                return 2;
            if (decoId.ToLower().Contains(DECO_MODEL_CONTAIN_VPMGF))
                return 2;
            if (decoId.ToLower().Contains(DECO_MODEL_CONTAIN_VPM))
                return 1;
            if (decoId.ToLower().Contains(DECO_MODEL_CONTAIN_DCIEM))
                return 3;
            // rgbm and a ref with no known id, including the empty string, both give -1.
            if (decoId.ToLower().Contains(DECO_MODEL_CONTAIN_RGBM))
                return -1;
            return -1;
        }

        public static string GeDecoModelId(diveType dive)
        {
            // A missing dive, missing pre-dive information or missing link array yields an empty
            // id rather than an exception.
            if (dive?.informationbeforedive?.link == null)
            {
                return string.Empty;
            }
            return GetIdFromLinksWhereContains(dive.informationbeforedive.link, DecoModelIdPossibilities);
        }

        public static object GetDecoModelData(uddf uddf, diveType dive)
        {
            // GetDecoModelInt calls GeDecoModelId again, so both values come from the same link.
            var decoId = GeDecoModelId(dive);
            var decoInt = GetDecoModelInt(dive);
            if (string.IsNullOrEmpty(decoId))
            {
                return null;
            }

            // Only 0 and 1 have model objects. 2 (vpm-gf) and 3 (dciem) return null, as an unknown
            // model does. uddf.decomodel must be non-null for cases 0 and 1.
            switch (decoInt)
            {
                case 0:
                    return uddf.decomodel.buehlmann;
                case 1:
                    return uddf.decomodel.vpm;
                default:
                    return null;
            }
        }

        public static string GetIdFromLinksWhereContains(linkType[] links, string[] containList)
        {
            // Links are tried in array order, and the first one whose ref contains any listed id
            // wins. For example, links "gas1" and "buehlmann-zhl16c" return the second ref whole.
            foreach (var link in links)
            {
                var match = containList.Find(item => link.@ref.Contains(item));

                if (match != null)
                {
                    return link.@ref;
                }
            }

            return string.Empty;
        }

        #endregion
    }
}
