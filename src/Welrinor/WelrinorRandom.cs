using System.Collections.Generic;

namespace Welrinor
{
	/// <summary>
	/// Random picks, all through UnityEngine.Random so that a seed there repeats them.
	/// </summary>
	public static class WelrinorRandom
	{
		public static T pickRandom<T>(List<T> list)
		{
			return list[UnityEngine.Random.Range(0, list.Count)];
		}

		public static T pickRandom<T>(params T[] items)
		{
			return items[UnityEngine.Random.Range(0, items.Length)];
		}

		public static bool getRandomBool()
		{
			return UnityEngine.Random.Range(0, 2) == 0;
		}

		/// <summary>
		/// True for percentTrue out of 100 calls: 40 gives true 40% of the time.
		/// </summary>
		public static bool getRandomWeightageBool(float percentTrue)
		{
			return UnityEngine.Random.Range(0f, 100f) < percentTrue;
		}
	}
}
