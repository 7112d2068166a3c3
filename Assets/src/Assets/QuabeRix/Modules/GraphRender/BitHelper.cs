/*
 * Static int mask operations (and, or, and-not, xor) used by BitFlags; each argument is a mask, so
 * several bits can be passed together.
 */
namespace Assets.QuabeRix.Modules.GraphRender
{
    public class BitHelper
    {
        public static bool IsBitOn(int allowedBitFlags, int bitToCheck)
        {
            // True when the two masks share any bit.
            return (allowedBitFlags & bitToCheck) != 0;
        }

        public static int TurnBitOn(int value, int bitToTurnOn)
        {
            return value | bitToTurnOn;
        }

        public static int TurnBitOff(int value, int bitToTurnOff)
        {
            return value & ~bitToTurnOff;
        }

        public static int FlipBit(int value, int bitToFlip)
        {
            return value ^ bitToFlip;
        }
    }
}
