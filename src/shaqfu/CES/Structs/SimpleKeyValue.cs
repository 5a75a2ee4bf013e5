namespace com.lordazo.shaqfu.CES.Structs
{
	/// <summary>
	/// A key and a value kept side by side; a struct so a ReuseList can hold it in place and its
	/// InnerList entries can be written directly.
	/// </summary>
	public struct SimpleKeyValue<K, V>
	{
		public K Key;
		public V Value;

		public SimpleKeyValue(K key, V value)
		{
			Key = key;
			Value = value;
		}

		public override string ToString()
		{
			return Key + ":" + Value;
		}
	}
}
