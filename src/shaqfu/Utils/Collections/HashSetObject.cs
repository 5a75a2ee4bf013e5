using System.Collections.Generic;

namespace com.lordazo.shaqfu.Utils.Collections
{
	/// <summary>
	/// A set of objects. An array converts to it directly, so a group of objects kept as an array
	/// can be read as a set (duplicates fold into one).
	/// </summary>
	public class HashSetObject<T> : HashSet<T>
	{
		public HashSetObject(IEnumerable<T> items)
			: base(items)
		{
		}

		public static implicit operator HashSetObject<T>(T[] items)
		{
			return items == null ? null : new HashSetObject<T>(items);
		}
	}
}
