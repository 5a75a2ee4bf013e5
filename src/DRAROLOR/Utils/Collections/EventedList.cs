using System.Collections.Generic;

namespace com.lordazo.DRAROLOR.Utils.Collections
{
	/// <summary>
	/// A list of components indexed by entity. Value-type elements are read as copies, so a
	/// changed element is written back with SetElement (or the indexer).
	/// </summary>
	public class EventedList<T> : List<T>, IEventedList<T>
	{
		public void SetElement(int index, T element)
		{
			this[index] = element;
		}

		public void SetElementDeprecated(int index, object element)
		{
			this[index] = (T)element;
		}
	}
}
