/*
 * A coin flip that returns true when Unity's Random.value exceeds 0.5.
 */
using UnityEngine;

namespace Lib
{
	public class RND
	{
		public RND()
		{
		}
		public static bool FlipCoin()
		{
			float rnd = Random.value;
			return rnd > 0.5f;
		}
	}
}
