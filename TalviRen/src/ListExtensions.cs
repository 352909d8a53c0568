using System;
using System.Collections.Generic;
using System.Linq;

namespace TalviRen
{
    public static class ListExtensions
    {
        static Random random = new Random();

        #region Public methods
        /// <summary>
        /// Each position n, from the end, is swapped with a random index in [0, n], which gives
        /// every ordering an equal chance.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = random.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        // Never randomize more than shuffleFactor items away from where it originally was.
        // Note, this may result in fewer shufflings than you expected, since a higher numbered item can coincidentally be positioned first, and then remain there 
        // Higher shuffle factor = more random
        public static void Shuffle<T>(this IList<T> list, int shuffleFactor)
        {
            int n = list.Count;
            while (n > 1)
            {
                n--;
                // k is drawn from [n - shuffleFactor, n], clamped at 0. For example, n=10 with
                // factor 3 gives k in 7..10. A factor of 0 leaves the list unchanged.
                int minN = Math.Max(0, n - shuffleFactor);
                int k = random.Next(minN, n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
        #endregion
    }
}
