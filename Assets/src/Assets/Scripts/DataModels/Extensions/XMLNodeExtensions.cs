/*
 * Reads an XML node's Value, returning an empty string instead of dereferencing a null node.
 */
using Assets.Scripts.Persistence.Legacy.XMLRecords.Records;

namespace Assets.Scripts.DataModels.Extensions
{
    public static class XMLNodeExtensions
    {
        public static string ValueOrEmpty(this XMLNode node)
        {
            return node == null ? "" : node.Value;
        }
    }
}
