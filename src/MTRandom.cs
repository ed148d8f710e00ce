/*
 * Wraps UMT's MersenneTwister behind a float method and a bounded integer method.
 */
using UnityEngine;
using UMT;

public class MTRandom
{

	private MersenneTwister _rand;
	
	// uninitialized
	public MTRandom()
	{
		_rand = new MersenneTwister();
	}
	
	// seeded
	public MTRandom(int seed)
	{
		_rand = new MersenneTwister(seed);
	}
	
	// 0.0 - 1.0
	public float value()
	{
		return _rand.NextSingle(true);
	}
	
	// 0 -> max
	public int next(int max)
	{
		// A negative max becomes a very large bound when cast to uint.
		return (int)_rand.NextUInt32((uint)max);
	}
}
