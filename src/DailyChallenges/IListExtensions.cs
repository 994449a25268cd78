/*
 * Adds an in-place shuffle for any list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DailyChallenges
{
    public static class IListExtensions {
        /// <summary>
        /// Shuffles the element order of the specified list.
        /// </summary>
        public static void Shuffle<T>(this IList<T> ts) {
            var count = ts.Count;
            var last = count - 1;
            for (var i = 0; i < last; ++i) {
                // Unity's int Random.Range excludes its max, so r runs from i to count-1, which
                // gives a Fisher-Yates shuffle. Lists of 0 or 1 items are left untouched.
                var r = Random.Range(i, count);
                var tmp = ts[i];
                ts[i] = ts[r];
                ts[r] = tmp;
            }
        }
    }
}
