/*
 * A triple of RibbonSize values, one each for the large, middle and small ribbon layouts, with
 * preset combinations and value-based equality.
 */
using System;

namespace CMS.ViewModels.Ribbon
{
    /// <summary>
    /// A wrapper for three RibbonSize items
    /// </summary>
    public class RibbonItemSize
    {
        public RibbonItemSize(RibbonSize large, RibbonSize middle, RibbonSize small)
        {
            Large = large;
            Middle = middle;
            Small = small;
        }

        /// <summary>
        /// Default shrinks step by step from Large to Middle to Small. ResizableRibbonItem uses it
        /// when no size is given.
        /// </summary>
        public static RibbonItemSize Default =
            new RibbonItemSize(RibbonSize.Large, RibbonSize.Middle, RibbonSize.Small);

        public static RibbonItemSize MiddleOrSmaller =
            new RibbonItemSize(RibbonSize.Middle, RibbonSize.Middle, RibbonSize.Small);

        public static RibbonItemSize LargeOnly =
            new RibbonItemSize(RibbonSize.Large, RibbonSize.Large, RibbonSize.Large);

        public static RibbonItemSize MiddleOnly =
            new RibbonItemSize(RibbonSize.Middle, RibbonSize.Middle, RibbonSize.Middle);

        public static RibbonItemSize SmallOnly =
            new RibbonItemSize(RibbonSize.Small, RibbonSize.Small, RibbonSize.Small);

        public RibbonSize Large { get; }

        public RibbonSize Middle { get; }

        public RibbonSize Small { get; }

        public override string ToString()
        {
            // For Default this gives "Large Middle Small".
            return $"{Large} {Middle} {Small}";
        }

        /// <summary>
        /// Two sizes are equal only when all three parts match, so separately built instances with
        /// the same parts compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is RibbonItemSize other)
            {
                return Large.Equals(other.Large) && Middle.Equals(other.Middle) && Small.Equals(other.Small);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // With the values 0, 1 and 2, Default hashes to 0^1^2=3, MiddleOnly to 1 and LargeOnly
            // to 0. XOR ignores order, so permutations share a hash, but Equals still tells them
            // apart.
            return Large.GetHashCode()
                ^ Middle.GetHashCode()
                    ^ Small.GetHashCode();
        }
    }
}
