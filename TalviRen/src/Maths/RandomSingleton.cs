/*
 * Routes every use of one shared Random through a single lock, so callers on any thread can draw
 * numbers. The RandomUtils range and normal-distribution helpers also run inside that lock with
 * the shared instance.
 */
using System;

namespace TalviRen.Maths {
	public static class RandomSingleton {
		// https://msdn.microsoft.com/en-us/library/system.random.aspx#InstancesAreNotThreadSafe
		private static Random _random = new Random();
		/// <summary>
		/// Guards _random; each member holds the lock for its whole call.
		/// </summary>
		private static object _locker = new object();

		public static int Next() { lock (_locker) { return _random.Next(); } }
		public static int Next(int max) { lock (_locker) { return _random.Next(max); } }
		public static int Next(int min, int max) { lock (_locker) { return _random.Next(min, max); } }
		public static double NextDouble() { lock (_locker) { return _random.NextDouble(); } }
		public static void NextBytes(byte[] buffer) { lock (_locker) { _random.NextBytes(buffer); } }

		public static double NextDouble(double min, double max) { lock (_locker) { return RandomUtils.NextDouble(_random, min, max); } }

		public static double NextNormal() { lock (_locker) { return RandomUtils.NextNormal(_random); } }
		public static double NextNormal(double mean, double standardDeviation) { lock (_locker) { return RandomUtils.NextNormal(_random, mean, standardDeviation); } }
	}
}
