/*
 * Keeps enum flags packed into an int, plus a fixed mask of bits (BitOnMask) that are forced on
 * after every change. Each mutator applies a BitHelper operation and then ORs the mask back in, so
 * masked bits survive SetOff and Flip. Enum values are unboxed through object to int, so the
 * enum's underlying type must be int.
 */
using System;

using QuabeRix;

namespace Assets.QuabeRix.Modules.GraphRender
{
    [Serializable]
    public class BitFlags<TEnum> where TEnum : Enum // Bit math all relies on ints, for now, I don't expect we need more than 31 values for the flags. This can change though
    {
        public int Flagged;
        public int BitOnMask;

        public BitFlags()
        {
            this.Flagged = 0;
            this.BitOnMask = 0;
        }

        public BitFlags(TEnum startFlagged)
        {
            this.Flagged = (int) (object) startFlagged;
            this.BitOnMask = 0;
        }

        public BitFlags(TEnum startFlagged, TEnum baseOn)
        {
            this.Flagged = (int) (object) startFlagged;
            this.BitOnMask = (int) (object) baseOn;
            this.Flagged = BitHelper.TurnBitOn(this.Flagged, this.BitOnMask);
        }

        public int SetOn(TEnum flags)
        {
            this.Flagged = BitHelper.TurnBitOn(this.Flagged, (int) (object) flags);
            this.Flagged = BitHelper.TurnBitOn(this.Flagged, this.BitOnMask);
            return this.Flagged;
        }

        public int SetOff(TEnum flags)
        {
            this.Flagged = BitHelper.TurnBitOff(this.Flagged, (int) (object) flags);
            // Re-applying the mask undoes clearing a masked bit: with Flagged 0b0110 and mask
            // 0b0010, SetOff(0b0010) gives 0b0100, then 0b0110.
            this.Flagged = BitHelper.TurnBitOn(this.Flagged, this.BitOnMask);
            return this.Flagged;
        }

        public int Flip(TEnum flags)
        {
            this.Flagged = BitHelper.FlipBit(this.Flagged, (int) (object) flags);
            this.Flagged = BitHelper.TurnBitOn(this.Flagged, this.BitOnMask);
            return this.Flagged;
        }

        public bool IsOn(TEnum flags)
        {
            // True if any of the given bits is set, not all: checking 0b0011 against 0b0001 gives
            // true.
            return BitHelper.IsBitOn(this.Flagged, (int) (object) flags);
        }
    }
}
