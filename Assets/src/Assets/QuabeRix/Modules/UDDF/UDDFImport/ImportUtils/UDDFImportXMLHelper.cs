/*
 * Builds XMLNode values from UDDF fields, all through CreateNode. CreateNode trims the text, turns
 * null into an empty string and stamps a timestamp only when text remains.
 */
using Assets.Scripts.Extensions;
using DiveLogModels;
using CalraTo;
using System;
using System.Collections.Generic;
using System.Globalization;
using uddf_3_2_3;

namespace Assets.QuabeRix.Modules.UDDF.UDDFImport.ImportUtils
{
    public static class UDDFImportXMLHelper
    {
        public static XMLNode CreateNode(string value)
        {
            if (value == null)
            {
                value = string.Empty;
            }
            value = value.Trim();
            var node = new XMLNode(value);
            if (!string.IsNullOrEmpty(value))
            {
                node.UpdateTimestamp();
            }
            return node;
        }
        public static XMLNode CreateWeight(informationbeforediveType before)
        {
            if (before.equipmentused == null) { return new XMLNode(); }
            // Invariant culture keeps a '.' decimal point in any locale, so 4.5 stays "4.5".
            return CreateNode(before.equipmentused?.leadquantity.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The enum is converted through IConvertible to its int and looked up in dict; a value
        /// with no entry gives an empty node.
        /// </summary>
        public static XMLNode ConvertToNode<T>(Dictionary<int, string> dict, T enumValue)
        {
            var value = (enumValue as IConvertible)?.ToInt32(CultureInfo.InvariantCulture.NumberFormat);
            return CreateNode(ConvertKey(dict, value.Value));
        }

        private static string ConvertKey(Dictionary<int, string> dict, int enumValue)
        {
            return dict.TryGetValueOrDefault(enumValue, string.Empty);
        }

        /// <summary>
        /// A missing pressure, or one that converts to zero or less psi, gives an empty node.
        /// </summary>
        public static XMLNode CreatePsiNodeFromPascal(float? pascalValue)
        {
            if (!pascalValue.HasValue) { return CreateNode(""); }
            var psi = UnitConverter.PascalToPsi(pascalValue.Value);
            return CreateNode(psi > 0 ? psi.ToString() : "");
        }
    }
}
