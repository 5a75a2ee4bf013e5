using System.Collections.Generic;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// A list read one item at a time. GetCurrentItem walks it once and then gives default (null
	/// for reference items) until ResetIndex; GetCurrentItemCycle starts again from the first item
	/// after the last.
	/// </summary>
	public class SequenceList<T> : List<T>
	{
		private int index;

		public SequenceList()
		{
		}

		public SequenceList(IEnumerable<T> items) : base(items)
		{
		}

		public T GetCurrentItem()
		{
			if (index >= Count)
			{
				return default(T);
			}
			return this[index++];
		}

		public T GetCurrentItemCycle()
		{
			if (Count <= 0)
			{
				return default(T);
			}
			if (index >= Count)
			{
				index = 0;
			}
			T item = this[index];
			index = (index + 1) % Count;
			return item;
		}

		public void ResetIndex()
		{
			index = 0;
		}
	}
}
