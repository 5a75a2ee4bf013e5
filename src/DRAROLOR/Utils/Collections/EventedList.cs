using System.Collections;
using System.Collections.Generic;

namespace com.lordazo.DRAROLOR.Utils.Collections
{
	/// <summary>
	/// A list of components indexed by entity. Value-type elements are read as copies, so a
	/// changed element is written back with SetElement (or the indexer).
	/// </summary>
	public class EventedList<T> : IEventedList<T>
	{
		private List<T> items = new List<T>();

		public EventedList()
		{
		}

		public T this[int index]
		{
			get { return items[index]; }
			set { items[index] = value; }
		}

		public int Count
		{
			get { return items.Count; }
		}

		public void SetElement(int index, T element)
		{
			items[index] = element;
		}

		public void SetElementDeprecated(int index, object element)
		{
			items[index] = (T)element;
		}

		#region IList

		object IList.this[int index]
		{
			get { return items[index]; }
			set { items[index] = (T)value; }
		}

		bool IList.IsFixedSize
		{
			get { return false; }
		}

		bool IList.IsReadOnly
		{
			get { return false; }
		}

		bool ICollection.IsSynchronized
		{
			get { return false; }
		}

		object ICollection.SyncRoot
		{
			get { return ((ICollection)items).SyncRoot; }
		}

		int IList.Add(object value)
		{
			items.Add((T)value);
			return items.Count - 1;
		}

		void IList.Clear()
		{
			items.Clear();
		}

		bool IList.Contains(object value)
		{
			return ((IList)items).Contains(value);
		}

		int IList.IndexOf(object value)
		{
			return ((IList)items).IndexOf(value);
		}

		void IList.Insert(int index, object value)
		{
			items.Insert(index, (T)value);
		}

		void IList.Remove(object value)
		{
			((IList)items).Remove(value);
		}

		void IList.RemoveAt(int index)
		{
			items.RemoveAt(index);
		}

		void ICollection.CopyTo(global::System.Array array, int index)
		{
			((ICollection)items).CopyTo(array, index);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return items.GetEnumerator();
		}

		#endregion
	}
}
