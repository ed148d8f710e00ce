// Stand-in for the UMT MersenneTwister random generator (wrapped by src/MTRandom.cs): the same
// calls over System.Random. A given seed replays the same sequence.
using System;

namespace UMT
{
	public class MersenneTwister
	{
		private Random random;

		public MersenneTwister()
		{
			random = new Random();
		}

		public MersenneTwister(int seed)
		{
			random = new Random(seed);
		}

		/// <summary>
		/// A float in [0, 1], or [0, 1) when includeOne is false.
		/// </summary>
		public float NextSingle(bool includeOne)
		{
			if (includeOne)
			{
				return (float)(random.Next(0, 16777217) / 16777216.0);
			}
			return (float)(random.Next(0, 16777216) / 16777216.0);
		}

		/// <summary>
		/// A value in [0, maxValue); 0 when maxValue is 0.
		/// </summary>
		public uint NextUInt32(uint maxValue)
		{
			if (maxValue == 0)
			{
				return 0;
			}
			return (uint)random.NextInt64(0, maxValue);
		}
	}
}
