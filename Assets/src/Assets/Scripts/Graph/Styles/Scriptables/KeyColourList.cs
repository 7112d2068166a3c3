using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Graph.Styles.Scriptables
{
    /// <summary>
    /// Series colours by key, for example "ppO2".
    /// </summary>
    [Serializable]
    public class KeyColourList
    {
        public List<ColourItem> Colours = new List<ColourItem>();

        /// <summary>
        /// The first colour with the key; white when none has it.
        /// </summary>
        public Color GetColour(string key)
        {
            var item = Colours.Find(colour => colour.Key == key);
            return item != null ? item.Colour : Color.white;
        }
    }
}
