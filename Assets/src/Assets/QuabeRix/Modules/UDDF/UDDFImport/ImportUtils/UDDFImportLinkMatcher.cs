/*
 * Resolves UDDF links to the elements they point at by comparing each link's ref with a
 * candidate's id.
 */
using Castle.Core.Internal;
using System.Collections.Generic;
using System.Linq;
using uddf_3_2_3;

namespace Assets.QuabeRix.Modules.UDDF.UDDFImport.ImportUtils
{
    public static class UDDFImportLinkMatcher
    {
        /// <summary>
        /// Returns the first match, or default (null for classes) when there is none.
        /// </summary>
        public static T MatchLinkToReferencedData<T>(this linkType[] links, T[] references)
        {
            return links.MatchLinkToReferenceData(references).FirstOrDefault();
        }

        /// <summary>
        /// Keeps, in their own order, the candidates whose id equals any link's ref. Candidates
        /// that are not ID_TYPE are skipped, and a null on either side gives an empty array.
        /// </summary>
        public static T[] MatchLinkToReferenceData<T>(this linkType[] links, T[] references)
        {
            if (links == null || references == null) { return System.Array.Empty<T>(); }
            var matchedReferences = new List<T>();
            foreach (var reference in references)
            {
                if (reference is ID_TYPE idReference && links.Find(link => idReference.id == link.@ref) != null)
                {
                    matchedReferences.Add(reference);
                }
            }
            return matchedReferences.ToArray();
        }
    }
}
