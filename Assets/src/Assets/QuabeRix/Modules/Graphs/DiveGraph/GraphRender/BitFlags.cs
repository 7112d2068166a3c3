/*
 * Holds a set of enum flags as an int. BitOnMask names bits that are forced back on after every
 * change, so SetOn, SetOff and Flip cannot clear them. Public fields and [Serializable] let Unity
 * serialize the state.
 */
using System;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender
{
    [Serializable]
    public class BitFlags<TEnum> where TEnum : Enum
    {
        public int Flagged;
        public int BitOnMask;

        public BitFlags()
        {
            Flagged = 0;
            BitOnMask = 0;
        }

        public BitFlags(TEnum startFlagged)
        {
            Flagged = Convert.ToInt32(startFlagged);
            BitOnMask = 0;
        }

        public BitFlags(TEnum startFlagged, TEnum baseOn)
        {
            Flagged = Convert.ToInt32(startFlagged);
            BitOnMask = Convert.ToInt32(baseOn);
            // The mask bits are merged in at construction, so they are on from the start.
            Flagged = BitHelper.TurnBitOn(Flagged, BitOnMask);
        }

        public int SetOn(TEnum flags)
        {
            Flagged = BitHelper.TurnBitOn(Flagged, Convert.ToInt32(flags));
            Flagged = BitHelper.TurnBitOn(Flagged, BitOnMask);
            return Flagged;
        }

        public int SetOff(TEnum flags)
        {
            Flagged = BitHelper.TurnBitOff(Flagged, Convert.ToInt32(flags));
            // Reapplying the mask undoes any clearing of masked bits. With mask 0b0100 and flags
            // 0b0111, SetOff of 0b0110 gives 0b0001 and then 0b0101.
            Flagged = BitHelper.TurnBitOn(Flagged, BitOnMask);
            return Flagged;
        }

        public int Flip(TEnum flags)
        {
            Flagged = BitHelper.FlipBit(Flagged, Convert.ToInt32(flags));
            Flagged = BitHelper.TurnBitOn(Flagged, BitOnMask);
            return Flagged;
        }

        /// <summary>
        /// True when any bit of flags is set, not necessarily all of them.
        /// </summary>
        public bool IsOn(TEnum flags)
        {
            return BitHelper.IsBitOn(Flagged, Convert.ToInt32(flags));
        }
    }
}
