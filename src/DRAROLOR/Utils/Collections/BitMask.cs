namespace com.lordazo.DRAROLOR.Utils.Collections
{
	/// <summary>
	/// The position of one bit: the byte it is in and the bit within that byte (0-7). Two masks
	/// are equal when both positions match.
	/// </summary>
	public struct BitMask
	{
		public const int BITS_PER_BYTE = 8;

		public BitMask(int byteIndex, int bitIndex)
			: this()
		{
			ByteIndex = byteIndex;
			BitIndex = bitIndex;
		}

		public int ByteIndex { get; private set; }
		public int BitIndex { get; private set; }

		/// <summary>
		/// The bit's number when the bytes are laid out one after another.
		/// </summary>
		public int Position
		{
			get { return ByteIndex * BITS_PER_BYTE + BitIndex; }
		}

		public override bool Equals(object obj)
		{
			if (!(obj is BitMask))
			{
				return false;
			}

			BitMask other = (BitMask)obj;
			return other.ByteIndex == ByteIndex && other.BitIndex == BitIndex;
		}

		public override int GetHashCode()
		{
			return Position;
		}

		public static bool operator ==(BitMask m1, BitMask m2)
		{
			return m1.Equals(m2);
		}

		public static bool operator !=(BitMask m1, BitMask m2)
		{
			return !m1.Equals(m2);
		}
	}
}
