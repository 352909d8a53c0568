using System;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Status structure for Touch probe 
    /// </summary>
    public struct TouchProbeStatus
    {
        /// <summary>
        /// Number of existing points for each probe (from 0 to TP_synchProbeMaxNum)
        /// </summary>
        public uint[] ExistingPoints;

        /// <summary>
        /// Number of events for each probe (mod 255)
        /// </summary>
        public uint[] EventCount;

        /// <summary>
        /// Array size allocated for each probe for storing points
        /// </summary>
        public uint[] ArraySize;

        /// <summary>
        /// Flag indicating that one or more points were missed per each probe
        /// </summary>
        public ushort[] MissedFlag;

        /// <summary>
        /// Flag indicating that timestamps were erased in the firmwore (the publication buffer overflown)
        /// </summary>
        public ushort[] OverflowFlag;

        /// <summary>
        /// Axis reference
        /// </summary>
        public ushort[] AxisRef;

        /// <summary>
        /// Checks the Probe has instances of TP_Enable
        /// </summary>
        public short[] Enabled;

        /// <summary>
        /// Maximum TP status instances number on the controller
        /// </summary>
        public static int TouchProbeMaxNum = 6;

        /// <summary>
        /// TP Status instance wire format size (with no padding and spare fields)
        /// </summary>
        /// <returns>Size, bytes</returns>
        public static int SizeOf()
        {
            // FREE FORMAT
            return TouchProbeMaxNum * 4 + // ExistingPoints
                   TouchProbeMaxNum * 4 + // EventCount
                   TouchProbeMaxNum * 4 + // ArraySize
                   TouchProbeMaxNum * 2 + // MissedFlag
                   TouchProbeMaxNum * 2 + // OverflowFlag
                   TouchProbeMaxNum * 2 + // AxisRef
                   TouchProbeMaxNum * 2;  // Enabled
        }

        /// <summary>
        /// Conversion from wire format
        /// </summary>
        /// <param name="buffer">Wire buffer</param>
        /// <param name="isBigEndian">Endianness flag</param>
        public TouchProbeStatus(byte[] buffer, bool isBigEndian = false)
        {
            // Initialize arrays
            this.ExistingPoints = new uint[TouchProbeMaxNum];
            // Every array gets TouchProbeMaxNum slots; changing that static afterwards leaves
            // existing instances with the old length.
            this.EventCount = new uint[TouchProbeMaxNum];
            this.ArraySize = new uint[TouchProbeMaxNum];
            this.MissedFlag = new ushort[TouchProbeMaxNum];
            this.OverflowFlag = new ushort[TouchProbeMaxNum];
            this.AxisRef = new ushort[TouchProbeMaxNum];
            this.Enabled = new short[TouchProbeMaxNum];

            // A null buffer leaves all values zero.
            if (buffer != null)
            {
                // Parsing starts at offset 0; the next offset it returns is discarded.
                this.Initialize(buffer, 0, isBigEndian);
            }
        }

        /// <summary>
        /// Copy Ctor
        /// </summary>
        public TouchProbeStatus(ref TouchProbeStatus other)
        {
            // Initialize arrays
            this.ExistingPoints = new uint[TouchProbeMaxNum];
            // New arrays are allocated so the copy shares no storage with other.
            this.EventCount = new uint[TouchProbeMaxNum];
            this.ArraySize = new uint[TouchProbeMaxNum];
            this.MissedFlag = new ushort[TouchProbeMaxNum];
            this.OverflowFlag = new ushort[TouchProbeMaxNum];
            this.AxisRef = new ushort[TouchProbeMaxNum];
            this.Enabled = new short[TouchProbeMaxNum];

            // Copy values
            CopyFrom(ref other);
        }

        /// <summary>
        /// Allocate memory memory instances in the Touch probe structure
        /// </summary>
        public void InitializeMemory()
        {
            // Only ExistingPoints is tested, so all arrays must be allocated or left null
            // together.
            if (this.ExistingPoints == null)
            {
                // Initialize arrays
                this.ExistingPoints = new uint[TouchProbeMaxNum];
                this.EventCount = new uint[TouchProbeMaxNum];
                this.ArraySize = new uint[TouchProbeMaxNum];
                this.MissedFlag = new ushort[TouchProbeMaxNum];
                this.OverflowFlag = new ushort[TouchProbeMaxNum];
                this.AxisRef = new ushort[TouchProbeMaxNum];
                this.Enabled = new short[TouchProbeMaxNum];
            }
        }

        /// <summary>
        /// Initialize Touch Probe status from controller response
        /// </summary>
        /// <param name="buffer">MMC response with Touch probe response data</param>
        /// <param name="offset">Response buffer start</param>
        /// <param name="isBigEndian">True if MMC is assumed to be in big endian mode</param>
        /// <returns>Next attribute offset from the end of this</returns>
        public int Initialize(byte[] buffer, int offset = 0, bool isBigEndian = false)
        {
            // Allows parsing into a default struct whose arrays are still null.
            this.InitializeMemory();

            // A null buffer returns the offset unchanged and changes no values.
            if (buffer != null)
            {
                for (int i = 0; i < TouchProbeMaxNum; i++)
                {
                    // Block order is fixed: three uint arrays and then four 16-bit arrays, 6×4×3 +
                    // 6×2×4 = 120 bytes from offset.
                    this.ExistingPoints[i] = isBigEndian ? SwappedParam.Swap((UInt32)BitConverter.ToUInt32(buffer, offset)) : BitConverter.ToUInt32(buffer, offset);
                    offset += 4; // sizeof(UINT32)
                }

                for (int i = 0; i < TouchProbeMaxNum; i++)
                {
                    this.EventCount[i] = isBigEndian ? SwappedParam.Swap((UInt32)BitConverter.ToUInt32(buffer, offset)) : BitConverter.ToUInt32(buffer, offset);
                    offset += 4; // sizeof(UINT32)
                }

                for (int i = 0; i < TouchProbeMaxNum; i++)
                {
                    this.ArraySize[i] = isBigEndian ? SwappedParam.Swap((UInt32)BitConverter.ToUInt32(buffer, offset)) : BitConverter.ToUInt32(buffer, offset);
                    offset += 4; // sizeof(UINT32)
                }

                for (int i = 0; i < TouchProbeMaxNum; i++)
                {
                    this.MissedFlag[i] = isBigEndian ? SwappedParam.Swap((UInt16)BitConverter.ToUInt16(buffer, offset)) : BitConverter.ToUInt16(buffer, offset);
                    offset += 2; // sizeof(UINT16)
                }

                for (int i = 0; i < TouchProbeMaxNum; i++)
                {
                    this.OverflowFlag[i] = isBigEndian ? SwappedParam.Swap((UInt16)BitConverter.ToUInt16(buffer, offset)) : BitConverter.ToUInt16(buffer, offset);
                    offset += 2; // sizeof(UINT16)
                }

                for (int i = 0; i < TouchProbeMaxNum; i++)
                {
                    this.AxisRef[i] = isBigEndian ? SwappedParam.Swap((UInt16)BitConverter.ToUInt16(buffer, offset)) : BitConverter.ToUInt16(buffer, offset);
                    offset += 2; // sizeof(UINT16)
                }

                for (int i = 0; i < TouchProbeMaxNum; i++)
                {
                    // Enabled is signed, so it is read as Int16, unlike the other 16-bit blocks.
                    this.Enabled[i] = isBigEndian ? SwappedParam.Swap((Int16)BitConverter.ToInt16(buffer, offset)) : BitConverter.ToInt16(buffer, offset);
                    offset += 2; // sizeof(UINT16)
                }
            }
            // With offset 0 and 6 probes this returns 120, matching SizeOf.
            return offset;
        }

        /// <summary>
        /// Deep copy from the other instance
        /// </summary>
        /// <param name="other"></param>
        public void CopyFrom(ref TouchProbeStatus other)
        {
            this.InitializeMemory();

            // other must have its arrays allocated with at least TouchProbeMaxNum items, or this
            // throws.
            for (int i = 0; i < TouchProbeMaxNum; i++)
            {
                this.ExistingPoints[i] = other.ExistingPoints[i];
                this.EventCount[i] = other.EventCount[i];
                this.ArraySize[i] = other.ArraySize[i];
                this.MissedFlag[i] = other.MissedFlag[i];
                this.OverflowFlag[i] = other.OverflowFlag[i];
                this.AxisRef[i] = other.AxisRef[i];
                this.Enabled[i] = other.Enabled[i];
            }
        }

        /// <summary>
        /// Compose info string for trace
        /// </summary>
        /// <returns>String with all the values of all the fields</returns>
        public override string ToString()
        {
            // The struct is boxed, so the reflection helper lists its public array fields and
            // their items.
            return StructHelper.GetStructInfo(this);
        }
    }
}
