/*
 * Gives each component type its own bit, in the order types are first requested, and builds masks
 * from those bits. Bits fill positions 0 to 7 of one byte before moving to the next byte. The
 * mapping is static, so every entity world shares it, and masks span TotalBytesCount bytes, which
 * is 96 bits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.Utils.Collections;

namespace com.lordazo.DRAROLOR.CES.Managers
{
    public static class ComponentsBitManager
    {
        private const int MAX_COMPONENTS_BYTES_COUNT = 12;

        /// <summary>
        /// Together with currentByteIndex, this is the position the next new type will receive.
        /// </summary>
        private static int bitPosition = 0;
        public static int TotalBytesCount
        {
            get { return MAX_COMPONENTS_BYTES_COUNT; }
        }

        private static Dictionary<Type, BitMask> ComponentBitMasks = new Dictionary<Type, BitMask>();

        private static int currentByteIndex = 0;

        public static BitMask GetBitMaskFor(Type componentType)
        {
            BitMask bitMask;
            if (!ComponentBitMasks.TryGetValue(componentType, out bitMask))
            {
                // For example, the first eight types get byte 0, bits 0 to 7; after the eighth,
                // bitPosition becomes 8, resets to 0 and the byte advances, so the ninth type gets
                // byte 1, bit 0.
                bitMask = new BitMask(currentByteIndex, bitPosition);
                ComponentBitMasks.Add(componentType, bitMask);
                bitPosition++;

                if (bitPosition > 7)
                {
                    bitPosition = 0;
                    currentByteIndex++;
                }
            }

            return bitMask;
        }

        public static BitArrayMask GetBitArrayMaskFor(Type componentType)
        {
            return new BitArrayMask(TotalBytesCount, GetBitMaskFor(componentType));
        }

        public static List<Type> GetComponentsFromMask(BitArrayMask bitArrayMask)
        {
            List<Type> components = new List<Type>();
            for (int byteIndex = 0; byteIndex < TotalBytesCount; byteIndex++)
            {
                for (int bitIndex = 0; bitIndex < 8; bitIndex++)
                {
                    if (bitArrayMask.BitArray[byteIndex * 8 + bitIndex])
                    {
                        // Reverse lookup of the type whose stored BitMask equals this byte and
                        // bit; set bits with no registered type are skipped.
                        var type = ComponentBitMasks.FirstOrDefault(x => x.Value == new BitMask(byteIndex, bitIndex)).Key;
                        if (type != null) components.Add(type);
                    }
                }
            }

            return components;
        }
    }
}
