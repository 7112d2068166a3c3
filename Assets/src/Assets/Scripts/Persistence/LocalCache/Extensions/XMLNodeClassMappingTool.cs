/*
 * Copies string properties of a source object into the Value of the matching XMLNode fields on a
 * target, reporting fields it cannot map. A target field matches the source property of its own
 * name, or of the name in its XMLNodeSourceId attribute, and XMLNodeIgnore skips it. The static
 * Mapped dictionary is shared by all calls and cleared at the start of each one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Persistence.Legacy.XMLRecords.Records;

namespace Assets.Scripts.Persistence.LocalCache.Extensions
{
    public class XMLNodeClassMappingTool
    {
        private static readonly Dictionary<string, bool> Mapped = new Dictionary<string, bool>();

        public class XMLNodeSourceId : Attribute
        {
            public string Value;

            public XMLNodeSourceId(string id)
            {
                Value = id;
            }
        }


        public class XMLNodeIgnore : Attribute
        {
        }

        public static void CopyToXMLNodeFromFields(object target, object source, List<string> report)
        {
            // Clearing here limits duplicate detection to this call.
            Mapped.Clear();
            const BindingFlags bf = BindingFlags.Public | BindingFlags.Instance;
            var targetFieldList = target.GetType()
                .GetFields(bf)
                .Where(x => x.FieldType.Name.Contains("XMLNode")).ToList();
            var sourcePropertyList = source.GetType().GetProperties(bf).ToList();

            // Its result is ignored; it only logs, and it compares raw names without applying
            // XMLNodeSourceId or XMLNodeIgnore.
            IdentifyInfosMatchReportFailure(sourcePropertyList, targetFieldList);

            foreach (var targetInfo in targetFieldList)
            {
                var ignores = targetInfo.GetCustomAttribute<XMLNodeIgnore>();
                if (ignores != null)
                {
                    continue;
                }
                var attribute = targetInfo.GetCustomAttribute<XMLNodeSourceId>();
                var sourceId = attribute?.Value;
                var fieldName = string.IsNullOrEmpty(sourceId) ? targetInfo.Name : sourceId;
                // Exact, case-sensitive name match.
                var sourceInfo = sourcePropertyList.Find(x => x.Name.Equals(fieldName));
                if (sourceInfo == null)
                {
                    report?.Add("XMLNode " + targetInfo.Name + " in " + target.GetType().Name +
                                " does not having a matching source in " + source.GetType().Name +
                                ". Correct this by correcting the XMLNodeSourceId attribute for " + targetInfo.Name +
                                " or make sure that " + source.GetType().Name + " field name is correct.");
                    continue;
                }

                // When two target fields name the same source, only the first one keeps it.
                if (Mapped.ContainsKey(fieldName))
                {
                    report?.Add("XMLNode " + targetInfo.Name + " in " + target.GetType().Name +
                                " has already been mapped with " + fieldName);
                    continue;
                }
                
                ((XMLNode) targetInfo.GetValue(target)).Value = ((string) sourceInfo.GetValue(source));
                Mapped[fieldName] = true;
            }
        }

        /// <summary>
        /// Collects the names present on only one side and logs them, e.g. properties A, B and
        /// fields B, C give A, C; returns true when there are none.
        /// </summary>
        private static bool IdentifyInfosMatchReportFailure(List<PropertyInfo> propertyInfos, List<FieldInfo> fieldInfos)
        {
            var propertyNames = propertyInfos.Select(x => x.Name).ToList();
            var fieldNames = fieldInfos.Select(x => x.Name);
            var result = propertyNames.Except(fieldNames).ToList();
            result.AddRange(fieldNames.Except(propertyNames));
            result = result.GroupBy(x => x).Select(x => x.Key).ToList();

            if (result.Count > 0)
            {
                CalraTo.LogManager.Trace("Members that are not mapped [" + String.Join(",", result) + "]");
                return false;
            }
            return true;
        }
    }
}
