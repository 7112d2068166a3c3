/*
 * Static int bit operations that BitFlags uses to set, clear, flip and test bits.
 */
namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender
{
    public class BitHelper
    {
        /// <summary>
        /// True when any bit of bitToCheck is set in allowedBitFlags; a zero bitToCheck always
        /// gives false.
        /// </summary>
        public static bool IsBitOn(int allowedBitFlags, int bitToCheck)
        {
            return (allowedBitFlags & bitToCheck) != 0;
        }
        
        public static int TurnBitOn(int value,int bitToTurnOn)
        {
            return value | bitToTurnOn;
        }
        
        public static int TurnBitOff(int value,int bitToTurnOff)
        {
            return value & ~bitToTurnOff;
        }
        
        public static int FlipBit(int value,int bitToFlip)
        {
            return value ^ bitToFlip;
        }
    }
}
