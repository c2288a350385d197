/*
 * Three-value counterpart of TetradPair: it holds three values of any types, and equality and
 * hashing are computed member by member so it can serve as a composite key.
 */
using System;

namespace MelreRia.CommModule
{
    public struct TriadPair<TFirst,TSecond,TThird>
    {
        public TFirst First;
        public TSecond Second;
        public TThird Third;

        public TriadPair(TFirst t1, TSecond t2, TThird t3)
        {
            this.First = t1;
            this.Second = t2;
            this.Third = t3;
        }

        /// <summary>
        /// 重载相等运算
        /// </summary>
        public override int GetHashCode()
        {
            // The hash starts from the default value-type hash and XORs in the hash of each
            // non-null member.
            int iHashCode = base.GetHashCode();
            if (First != null) iHashCode ^= First.GetHashCode();
            if (Second != null) iHashCode ^= Second.GetHashCode();
            if (Third != null) iHashCode ^= Third.GetHashCode();
            return iHashCode;
        }

        public override bool Equals(object obj)
        {
            if (obj==null || !(obj is TriadPair<TFirst, TSecond, TThird>)) return false;

            TriadPair<TFirst, TSecond, TThird> oCmpPair = (TriadPair<TFirst, TSecond, TThird>)obj;

            // Each member is compared with object.Equals, so two null members count as equal.
            return (object.Equals(First, oCmpPair.First) &&
                    object.Equals(Second, oCmpPair.Second) &&
                    object.Equals(Third, oCmpPair.Third));
        }
    }

}
