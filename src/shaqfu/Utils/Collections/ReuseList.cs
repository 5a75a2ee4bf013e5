using System;
using System.Collections.Generic;

namespace com.lordazo.shaqfu.Utils.Collections
{
	/// <summary>
	/// A list over an array that is kept and reused: the first Total slots of InnerList are in
	/// use, and the slots after them are free for AddNewIndex to hand out again without
	/// allocating. Removing shifts the later items down, so order is kept. When the array is full
	/// it grows by growthSize slots.
	/// </summary>
	public class ReuseList<T>
	{
		private T[] innerList;
		private int growthSize;

		public ReuseList(int capacity, int growthSize = 1)
		{
			innerList = new T[capacity];
			this.growthSize = growthSize;
		}

		/// <summary>
		/// Callers fill new slots with InnerList[AddNewIndex()] = item, which reads the array
		/// before AddNewIndex runs, so the array is grown here already when every slot is in use.
		/// </summary>
		public T[] InnerList
		{
			get
			{
				EnsureFreeSlot();
				return innerList;
			}
		}

		/// <summary>
		/// The number of slots in use.
		/// </summary>
		public int Total { get; set; }

		public T this[int index]
		{
			get { return innerList[index]; }
			set { innerList[index] = value; }
		}

		/// <summary>
		/// Takes the next free slot and returns its index. The slot keeps whatever it held
		/// before, so the caller fills it through InnerList.
		/// </summary>
		public int AddNewIndex()
		{
			EnsureFreeSlot();
			return Total++;
		}

		public void Add(T item)
		{
			int index = AddNewIndex();
			innerList[index] = item;
		}

		private void EnsureFreeSlot()
		{
			if (Total >= innerList.Length)
			{
				Array.Resize(ref innerList, innerList.Length + growthSize);
			}
		}

		/// <summary>
		/// Removes the first occurrence of item; false when it is not in use.
		/// </summary>
		public bool Remove(T item)
		{
			return RemoveIndexAt(FindIndex(item));
		}

		/// <summary>
		/// Removes the slot at index, shifting the later ones down; false for an index outside
		/// the slots in use (such as the -1 of FindIndex).
		/// </summary>
		public bool RemoveIndexAt(int index)
		{
			if (index < 0 || index >= Total)
			{
				return false;
			}

			T removed = innerList[index];
			Array.Copy(innerList, index + 1, innerList, index, Total - index - 1);
			Total--;
			// The removed item moves to the freed slot, so AddNewIndex can reuse it.
			innerList[Total] = removed;
			return true;
		}

		/// <summary>
		/// The index of the first slot in use holding item, or -1.
		/// </summary>
		public int FindIndex(T item)
		{
			EqualityComparer<T> comparer = EqualityComparer<T>.Default;
			for (int i = 0; i < Total; i++)
			{
				if (comparer.Equals(innerList[i], item))
				{
					return i;
				}
			}
			return -1;
		}

		public bool Contains(T item)
		{
			return FindIndex(item) >= 0;
		}

		/// <summary>
		/// Frees every slot; the array and its contents are kept for reuse.
		/// </summary>
		public void ClearIndexes()
		{
			Total = 0;
		}
	}
}
