/*
 * Stores serializable key/value string pairs on a Unity component: SetItem overwrites the value
 * for a matching key or appends a new pair, and GetItem returns the first matching value or an
 * empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using UnityEngine;

namespace Assets.Scripts.UI.GUI.CommonUI.Details
{
    [Serializable]
    public class ElementItem
    {
        [SerializeField]
        public string Key;
        [SerializeField]
        public string Value;
    }

    public class WidgetElementData : MonoBehaviour
    {
        [SerializeField]
        private List<ElementItem> _elementItems = new List<ElementItem>();
        public List<ElementItem> ElementItems { get { return _elementItems; } }

        public string ElementName;

        public void SetItem(string key, string value)
        {
            // The match is exact and case-sensitive, so "Depth" and "depth" become separate
            // entries.
            var indexOfExisting = _elementItems.FindIndex(x => x.Key.Equals(key));
            // Overwriting in place keeps one entry per key for pairs added through SetItem, and
            // keeps the original order.
            if (indexOfExisting >= 0)
            {
                _elementItems[indexOfExisting].Value = value;
                return;
            }
            _elementItems.Add(new ElementItem
            {
                Key = key,
                Value = value
            });
        }

        public string GetItem(string key)
        {
            try
            {
                // First throws when no key matches, and the catch turns that into the empty-string
                // result below.
                return _elementItems.First(x => x.Key.Equals(key)).Value;
            }
            catch (Exception e)
            {
                // The error is logged only in play mode, so a missing key in the editor returns
                // quietly.
                if (Application.isPlaying)
                {
                    LogManager.Trace(string.Format("WidgetElementData.GetItem: key[{0}] threw an error\n{1}", key, e), LogManager.LOGLEVEL.ERROR);
                }
            }
            return "";
        }
    }
}
