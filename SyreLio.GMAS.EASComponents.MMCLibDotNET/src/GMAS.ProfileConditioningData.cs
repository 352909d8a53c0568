using System;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Filter settings for use in 
    /// </summary>
    /// <remarks>
    /// Corresponds to MC_ProfileConditoningType structure on the motion controller
    /// </remarks>
    public struct ProfileConditioningData
    {
        /// <summary>
        /// Maximum filters number
        /// </summary>
        public const int MaxFreqNum = 2;
        /// <summary>
        /// Size of the spare filed, bytes
        /// </summary>
        public const int SpareBytes = 32;

        #region Data Members
        /// <summary>
        /// Cached wire size; 0 means not yet computed, shared by every instance.
        /// </summary>
        private static short _sizeOf;
        /// <summary>
        /// Frequencies (Hz), corresponding to filters set
        /// </summary>
        /// <remarks>
        /// Length of the arrays: see MaxFreqNum
        /// </remarks>
        public double[] Freq;
        /// <summary>
        /// Damping factors
        /// </summary>
        /// <remarks>
        /// Length of the array: see MaxFreqNum
        /// </remarks>
        public double[] Damp;
        /// <summary>
        /// Number of filter frequencies
        /// </summary>
        public byte FreqNum;
        /// <summary>
        /// Filters implementation mode
        /// </summary>
        /// <remarks>
        /// Length of the array: see MaxFreqNum
        /// </remarks>
        public byte[] Impls;
        /// <summary>
        /// Enable Filter (bitwise)
        /// </summary>
        public byte Enable;
        /// <summary>
        /// Spare padding
        /// </summary>
        public byte[] Spare;		// Spare field
        #endregion

        #region Construction/Initialization
        /// <summary>
        /// Initialize arrays memory
        /// </summary>
        public void Initialize()
        {
            //Initialize arrays
            Freq = new double[MaxFreqNum];
            // Freq, Damp and Impls must hold at least MaxFreqNum items, or FromBytes and ToBytes
            // go out of range.
            Damp = new double[MaxFreqNum];
            Impls = new byte[MaxFreqNum];
            Spare = new byte[SpareBytes];	//Spare
            // Reset so a reused struct starts with no active filters.
            FreqNum = 0;
            Enable = 0;
        }
        #endregion

        /// <summary>
        /// Conversion from the wire format (bytes) to structure members
        /// </summary>
        /// <param name="bytes">Response from MMC</param>
        /// <param name="offset">The offset from the beginning of the wire buffer</param>
        /// <param name="isLittleEndian">Endianness flag</param>
        /// <returns>Next byte offset in the given response</returns>
        public int FromBytes(byte[] bytes, int offset, bool isLittleEndian)
        {
            // The return value is taken from Sizeof, which includes 4 trailing bytes this method
            // never reads; with offset 0 it returns 72.
            int next = offset + Sizeof;
            for (int i = 0; i < MaxFreqNum; i++)
            {
                // BitConverter reads in host byte order, so the value is swapped only when the
                // wire is not little-endian.
                var val = BitConverter.ToDouble(bytes, offset);
                Freq[i] = isLittleEndian ? val : SwappedParam.Swap(val);
                offset += 8; // sizeof(double);
            }

            for (int i = 0; i < MaxFreqNum; i++)
            {
                var val = BitConverter.ToDouble(bytes, offset);
                Damp[i] = isLittleEndian ? val : SwappedParam.Swap(val);
                offset += 8; //sizeof(double);
            }

            // FreqNum is copied as sent; it is not checked against MaxFreqNum.
            FreqNum = bytes[offset];
            offset++; //sizeof(byte)

            for (int i = 0; i < MaxFreqNum; i++)
            {
                Impls[i] = bytes[offset];
                offset++; //sizeof(byte);
            }

            // Enable flag
            Enable = bytes[offset];
            offset++; //sizeof(byte);

            // Spare fields
            for (int i = 0; i < SpareBytes; i++)
            {
                Spare[i] = bytes[offset];
                offset++; //sizeof(byte);
            }

            // The returned offset, not the local cursor, is where the next item begins, which
            // skips the 4 trailing bytes.
            return next;
        }

        /// <summary>
        /// Wire conversion from structure
        /// </summary>
        /// <param name="isLittleEndian">Endianness flag</param>
        /// <returns>Packed byte array</returns>
        public byte[] ToBytes(bool isLittleEndian)
        {
            // Initialize must have run first, since the arrays are indexed without a null check.
            int safeIndex = 0;
            // The buffer is sized by Sizeof, so the last 4 bytes stay zero.
            var res = new byte[Sizeof];

            for (int i = 0; i < MaxFreqNum; i++)
            {
                BitConverter.GetBytes(isLittleEndian ? Freq[i] : SwappedParam.Swap(Freq[i])).CopyTo(res, safeIndex);
                safeIndex += 8; // sizeof(double);
            }

            for (int i = 0; i < MaxFreqNum; i++)
            {
                BitConverter.GetBytes(isLittleEndian ? Damp[i] : SwappedParam.Swap(Damp[i])).CopyTo(res, safeIndex);
                safeIndex += 8; //sizeof(double);
            }

            res[safeIndex] = FreqNum;
            safeIndex++; //sizeof(byte)

            for (int i = 0; i < MaxFreqNum; i++)
            {
                res[safeIndex] = Impls[i];
                safeIndex++; //sizeof(byte);
            }

            res[safeIndex] = Enable;
            safeIndex++; //sizeof(byte)

            for (int i = 0; i < SpareBytes; i++)
            {
                res[safeIndex] = Spare[i];
                safeIndex++; //sizeof(byte);
            }

            return res;
        }

        /// <summary>
        /// Wire format size
        /// </summary>
        public static short Sizeof
        {
            get
            {
                if (_sizeOf == 0)
                {
                    // 16 + 16 + 1 + 2 + 1 + 32 = 68 bytes of fields.
                    _sizeOf = (2 * 8) +     // Freq
                               (2 * 8) +    // Damp
                               1 +          // FreqNum
                               (2 * 1) +    // Impls
                               1 +          // Enable
                               SpareBytes;  // Spare
                    // 4 bytes of padding bring the wire size to 72.
                    _sizeOf += 4;
                }
                return _sizeOf;
            }
        } // Byte size in wire buffer
    }

    /// <summary>
    /// Analog of MC_ProfileConditoningType structure (P2P)
    /// </summary>
    public struct ProfileConditioningDataForAxis
    {
        /// <summary>
        /// Filter settings for profile conditioning
        /// </summary>
        public ProfileConditioningData ProfileConditioning;
        /// <summary>
        /// Axis reference
        /// </summary>
        public ushort AxisReference;

        private static short _sizeOf;

        /// <summary>
        /// Wire format size
        /// </summary>
        public static short Sizeof
        {
            get
            {
                if (_sizeOf == 0)
                {
                    // Total is 72 + 2 + 6 = 80 bytes.
                    _sizeOf = (short)ProfileConditioningData.Sizeof; // MC_ProfileConditoningType
                    _sizeOf += 2; // AxisReference
                    // Trailing spare bytes count toward the size but are neither read nor written.
                    _sizeOf += 3 * 2; // Free-fromat packer spare
                }
                return _sizeOf;
            }
        }

        /// <summary>
        /// Initialize
        /// </summary>
        public void Initialize()
        {
            ProfileConditioning.Initialize();
            AxisReference = 0;
        }
        /// <summary>
        /// Conversion from the wire format (bytes) to structure members
        /// </summary>
        /// <param name="bytes">Response from MMC</param>
        /// <param name="offset">The offset from the beginning of the wire buffer</param>
        /// <param name="isLittleEndian">Endianness flag</param>
        /// <returns>Next byte offset in the given response</returns>
        public int FromBytes(byte[] bytes, int offset, bool isLittleEndian)
        {
            int next = offset + Sizeof;
            // The axis reference starts right after the full 72-byte conditioning block, padding
            // included.
            offset = ProfileConditioning.FromBytes(bytes, offset, isLittleEndian);

            // The value is read straight from the wire; the 6 spare bytes after it are skipped
            // through the value of next.
            var a = BitConverter.ToUInt16(bytes, offset);
            AxisReference = isLittleEndian ? a : SwappedParam.Swap(a);
            return next;
        }

        /// <summary>
        /// Wire conversion from structure
        /// </summary>
        /// <param name="isLittleEndian">Endianness flag</param>
        /// <returns>Packed byte array</returns>
        public byte[] ToBytes(bool isLittleEndian)
        {
            int safeIndex = 0;
            var res = new byte[Sizeof];

            // PC
            ProfileConditioning.ToBytes(isLittleEndian).CopyTo(res, safeIndex);
            // The offset jumps to Sizeof (72), not to the 68 bytes of real fields, to match
            // FromBytes.
            safeIndex = ProfileConditioningData.Sizeof;
            // Axix Reference
            BitConverter.GetBytes(isLittleEndian ? AxisReference : SwappedParam.Swap(AxisReference)).CopyTo(res, safeIndex);
            return res;
        }

    }
 }
