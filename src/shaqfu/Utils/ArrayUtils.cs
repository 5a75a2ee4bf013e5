using System.Collections.Generic;

namespace com.lordazo.shaqfu.Utils
{
	/// <summary>
	/// Helpers on arrays and lists.
	/// </summary>
	public static class ArrayUtils
	{
		/// <summary>
		/// A random item of the list, each with the same chance.
		/// </summary>
		public static T GetRandom<T>(IList<T> list)
		{
			return list[UnityEngine.Random.Range(0, list.Count)];
		}
	}
}
