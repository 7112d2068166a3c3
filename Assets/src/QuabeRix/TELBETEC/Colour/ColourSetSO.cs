using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.TELBETEC.Colour
{
    /// <summary>
    /// This Scriptable Object is a wrapper around the ColorBlock struct. The ColorBlock struct is the widely used
    /// mechanism in Unity to set Background colors of any Button. Because its sturct and also updateable you can have
    /// problems in editor and also at runtime - to get round this put it into a ScriptableObject
    /// </summary>
    [CreateAssetMenu(fileName = "SO_ColourSet_", menuName = "Tordefen/UI/Colour/ColourSetSO", order = 0)]
    public class ColourSetSO : ScriptableObject
    {
        /// <summary>
        /// Edited as an asset, so many buttons can share one colour block.
        /// </summary>
        [SerializeField]
        private ColorBlock _colorBlock;

        public ColorBlock ColorBlock => _colorBlock;

        /// <summary>
        /// Lets the asset be assigned wherever a ColorBlock is expected; a null asset throws here.
        /// </summary>
        public static implicit operator ColorBlock(ColourSetSO colourSetSO) => colourSetSO._colorBlock;
    }
}
