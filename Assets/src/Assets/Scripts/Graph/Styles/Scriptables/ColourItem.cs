using System;
using UnityEngine;

namespace Assets.Scripts.Graph.Styles.Scriptables
{
    /// <summary>
    /// One named colour of the graph's palette.
    /// </summary>
    [Serializable]
    public class ColourItem
    {
        public string Key;
        public Color Colour;
    }
}
