/*
 * Character data holding HP; Clone makes a shallow member-wise copy.
 */
using System;

namespace L2Base
{
    [Serializable]
    public class CharcterBase : ICloneable
    {
        public int HP;

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
