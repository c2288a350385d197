/*
 * Immutable-by-convention value holding four values of any types, with equality defined member by
 * member so that it can serve as a dictionary key or be compared. Public fields mean that a copy
 * can be changed without affecting the original.
 */
using System;

namespace MelreRia.CommModule
{
    public struct TetradPair<TFirst,TSecond,TThird,TFour>
    {
        public TFirst First;
        public TSecond Second;
        public TThird Third;
        public TFour Four;

        public TetradPair(TFirst t1, TSecond t2, TThird t3, TFour t4)
        {
            this.First = t1;
            this.Second = t2;
            this.Third = t3;
            this.Four = t4;
        }

        /// <summary>
        /// 重载相等运算
        /// </summary>
        public override int GetHashCode()
        {
            // The hash starts from the default value-type hash and XORs in the hash of each
            // non-null member, so a null member adds nothing.
            int iHashCode = base.GetHashCode();
            if (First != null) iHashCode ^= First.GetHashCode();
            if (Second != null) iHashCode ^= Second.GetHashCode();
            if (Third != null) iHashCode ^= Third.GetHashCode();
            if (Four != null) iHashCode ^= Four.GetHashCode();
            return iHashCode;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is TetradPair<TFirst, TSecond, TThird, TFour>))
                return false;

            TetradPair<TFirst, TSecond, TThird, TFour> oCmpPair = (TetradPair<TFirst, TSecond, TThird, TFour>)obj;

            // object.Equals treats two null members as equal and a null against a non-null as
            // unequal.
            return (object.Equals(First, oCmpPair.First) &&
                    object.Equals(Second, oCmpPair.Second) &&
                    object.Equals(Third, oCmpPair.Third) &&
                    object.Equals(Four, oCmpPair.Four));
        }
    }

}
