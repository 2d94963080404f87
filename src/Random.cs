/*
 * Keeps one shared System.Random, seeded from the current clock milliseconds, behind static
 * bounded integer draws.
 */
using System;

public class Random
{
	public	Random() { }

	// シードが同じだと毎回同じ値になるので、現在のミリ秒をシードに
	static System.Random rng = new System.Random(DateTime.Now.Millisecond);

	public static int NextInt(int max) {
		return rng.Next(max);
	}

	public static int NextInt(int min, int max) {
		return rng.Next(min, max);
	}
}
