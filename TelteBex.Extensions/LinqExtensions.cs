/*
 * Computes a median key over a list. Median sorts the caller's list in place by the compiled key,
 * so the caller sees it reordered, and then reads the middle element. An empty list gives 0.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace TelteBex.Extensions
{
    public static class LinqExtensions
    {
        public static long Median<T>(this List<T> @this, Expression<Func<T, long>> keySelector)
            where T : class
        {
            if (@this.Count == 0)
            {
                return 0;
            }

            Func<T, long> keyFunc = keySelector.Compile();

            @this.Sort(new LongComparer<T>(keyFunc));

            if (@this.Count % 2 != 0)
            {
                return keyFunc(@this[@this.Count / 2]);
            }

            int floorIndex = (@this.Count / 2) - 1;
            int ceilIndex = floorIndex + 1;

            // For an even count the larger of the two middle keys is returned, not their average.
            // For example, keys 1,3,5,7 give 5.
            return Math.Max(keyFunc(@this[floorIndex]), keyFunc(@this[ceilIndex]));
        }

        internal class LongComparer<T> : Comparer<T>
        {
            private readonly Func<T, long> _keySelector;

            public LongComparer(Func<T, long> keySelector) => _keySelector = keySelector;

            public override int Compare(T x, T y) => _keySelector(x).CompareTo(_keySelector(y));
        }
    }
}
