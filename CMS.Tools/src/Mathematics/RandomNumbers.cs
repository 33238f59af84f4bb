using System;

namespace CMS.Tools.Mathematics
{
    public static class RandomNumbers
    {
        /// <summary>
        /// A random point of time from from up to to.
        /// </summary>
        public static DateTime NextDate(Random random, DateTime from, DateTime to) => from.AddTicks((long)(random.NextDouble() * (to - from).Ticks));

        public static bool NextBoolean(Random random) => random.Next(2) == 1;
    }
}
