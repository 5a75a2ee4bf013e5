using System.Collections;

namespace com.lordazo.DRAROLOR.Utils.Collections
{
	/// <summary>
	/// A fixed set of bytes * 8 bits, one per component type. Or and Xor return new masks and
	/// leave both operands unchanged.
	/// </summary>
	public class BitArrayMask
	{
		public BitArrayMask(int bytes)
		{
			BitArray = new BitArray(bytes * BitMask.BITS_PER_BYTE);
		}

		public BitArrayMask(int bytes, BitMask bitMask)
			: this(bytes)
		{
			BitArray[bitMask.Position] = true;
		}

		public BitArrayMask(int bytes, BitMask[] bitMasks)
			: this(bytes)
		{
			foreach (BitMask bitMask in bitMasks)
			{
				BitArray[bitMask.Position] = true;
			}
		}

		private BitArrayMask(BitArray bitArray)
		{
			BitArray = bitArray;
		}

		public BitArray BitArray { get; private set; }

		public BitArrayMask Or(BitArrayMask other)
		{
			return new BitArrayMask(new BitArray(BitArray).Or(other.BitArray));
		}

		public BitArrayMask Xor(BitArrayMask other)
		{
			return new BitArrayMask(new BitArray(BitArray).Xor(other.BitArray));
		}

		/// <summary>
		/// True when every bit set in other is set here too (always true for an empty other).
		/// </summary>
		public bool IsIncludeAll(BitArrayMask other)
		{
			for (int i = 0; i < other.BitArray.Length; i++)
			{
				if (other.BitArray[i] && !BitArray[i])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// True when at least one bit is set both here and in other.
		/// </summary>
		public bool IsIncludeAny(BitArrayMask other)
		{
			for (int i = 0; i < other.BitArray.Length; i++)
			{
				if (other.BitArray[i] && BitArray[i])
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// True when no bit of other is set here; a null other (nothing excluded) gives true.
		/// </summary>
		public bool IsNotIncludeAny(BitArrayMask other)
		{
			return other == null || !IsIncludeAny(other);
		}

		public bool Empty()
		{
			for (int i = 0; i < BitArray.Length; i++)
			{
				if (BitArray[i])
				{
					return false;
				}
			}
			return true;
		}
	}
}
