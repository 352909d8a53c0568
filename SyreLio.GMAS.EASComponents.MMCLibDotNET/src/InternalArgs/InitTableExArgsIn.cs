/*
 * Serializes a motion-table initialization request into a command packet: an 8-byte header with
 * the command ID at offset 0 and the payload length at offset 4, then a fixed payload. The values
 * live in properties, which are set one by one or through the full constructor; that constructor
 * first runs the default one so the 39-byte spare array exists. LengthWithoutHead computes the
 * payload size once and caches it in a static that all instances share, and Length adds the
 * header. DataOut allocates a buffer of that size, passes every multi-byte value through the
 * inherited swap and copies the bytes at consecutive offsets.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    public class InitTableExArgsIn : SwapInParam
    {
        private double                      _constVelocity;
        private double                      _constTime;
        private MC_BUFFERED_MODE_ENUM       _bufferMode;
        private NC_MOTION_TABLE_TYPE_ENUM   _tableType;
        private MC_COORD_SYSTEM_ENUM        _coordSystem;
        private NC_ONLINE_SPLINE_MODE_ENUM  _splineMode;
        private uint                        _maxNumberOfPoints;
        private uint                        _underflowThreshold;
        private ushort                      _referencedAxis;
        private ushort                      _dimension;
        private byte                        _isDynamicMode;
        private byte                        _isPosAbsolute;
        private byte                        _isCyclic;
        private byte                        _superimposed;
        private byte                        _execute;
        /// <summary>
        /// The default constructor allocates this array with MaxSpareLength bytes. Those 39 bytes
        /// plus the five single-byte flags make up the 44 added to the payload size.
        /// </summary>
        private byte[]                      _spare;
        private const int                   MaxSpareLength = 39;
        /// <summary>
        /// Cached payload size. It is static, so it is computed once and reused by every instance;
        /// zero means not yet computed.
        /// </summary>
        private static short _sizeof = 0;

        public double ConstVelocity { get { return _constVelocity; } set { _constVelocity = value; } }
        public double ConstTime { get { return _constTime; } set { _constTime = value; } }
        public MC_BUFFERED_MODE_ENUM BufferMode { get { return _bufferMode; } set { _bufferMode = value; } }
        public NC_MOTION_TABLE_TYPE_ENUM TableType { get { return _tableType; } set { _tableType = value; } }
        public MC_COORD_SYSTEM_ENUM CoordSystem { get { return _coordSystem; } set { _coordSystem = value; } }
        public NC_ONLINE_SPLINE_MODE_ENUM SplineMode { get { return _splineMode; } set { _splineMode = value; } }
        public uint MaxNumberOfPoints { get { return _maxNumberOfPoints; } set { _maxNumberOfPoints = value; } }
        public uint UnderflowThreshold { get { return _underflowThreshold; } set { _underflowThreshold = value; } }
        public ushort ReferencedAxis { get { return _referencedAxis; } set { _referencedAxis = value; } }
        public ushort Dimension { get { return _dimension; } set { _dimension = value; } }
        public byte IsDynamicMode { get { return _isDynamicMode; } set { _isDynamicMode = value; } }
        public byte IsPosAbsolute { get { return _isPosAbsolute; } set { _isPosAbsolute = value; } }
        public byte IsCyclic { get { return _isCyclic; } set { _isCyclic = value; } }
        public byte Superimposed { get { return _superimposed; } set { _superimposed = value; } }
        public byte Execute { get { return _execute; } set { _execute = value; } }
        public byte[] Spare
        {
            get { return _spare; }
            set
            {
                _spare = value;
            }
        }
        public override ushort CommandID { get { return 0x110A; } }
        /// <summary>
        /// Total packet size, the 8-byte header plus the payload, and also the size of the buffer
        /// DataOut allocates.
        /// </summary>
        public short Length { get { return (short)(8 + this.LengthWithoutHead); } }
        public short LengthWithoutHead
        {
            get
            {
                // The sum depends only on types, so the first caller fills the cache and later
                // calls return it directly. Concurrent first calls would each store the same
                // value.
                if (_sizeof == 0)
                {
                    // Each of the four enum fields adds the marshaled size of its underlying type,
                    // so changing an enum's base type changes the declared length. DataOut still
                    // writes each enum as a four-byte uint.
                    _sizeof =   (short)(System.Runtime.InteropServices.Marshal.SizeOf(
                                System.Enum.GetUnderlyingType(typeof(MC_BUFFERED_MODE_ENUM))) +
                                System.Runtime.InteropServices.Marshal.SizeOf(
                                System.Enum.GetUnderlyingType(typeof(NC_MOTION_TABLE_TYPE_ENUM))) +
                                System.Runtime.InteropServices.Marshal.SizeOf(
                                System.Enum.GetUnderlyingType(typeof(MC_COORD_SYSTEM_ENUM))) +
                                System.Runtime.InteropServices.Marshal.SizeOf(
                                System.Enum.GetUnderlyingType(typeof(NC_ONLINE_SPLINE_MODE_ENUM))));
                    // 16 bytes for the two doubles, 8 for the two uint counters, 4 for the two
                    // ushorts, and 44 for the five flag bytes plus the 39 spare bytes. With
                    // four-byte enum bases the total is 16 + 16 + 8 + 4 + 44 = 88, which makes
                    // Length 96.
                    _sizeof += (4 * 4);
                    _sizeof += (2 * 4);
                    _sizeof += (2 * 2);
                    _sizeof += 44;
                }
                return _sizeof;
            }
        }

        /// <summary>
        /// Ctor with  parameters.
        /// </summary>
        /// <param name="constVelocity">use in case when segment is in trajectory by const velocity</param>
        /// <param name="constTime">use in case when segment is in trajectory by const time</param>
        /// <param name="bufferMode">buffering mode</param>
        /// <param name="tableType">segment coordinates location in real axis position space or task axis position space</param>
        /// <param name="coordSystem">define if axis  absolut cordinate system or platform cordinate system</param>
        /// <param name="splineMode">which spline type will be used while trajectory calculation</param>
        /// <param name="maxNumberOfPoints">maxNumberOfPoints in trajectory</param>
        /// <param name="underflowThreshold">threshold threshold of  the points to send down</param>
        /// <param name="referencedAxis">referenced axis </param>
        /// <param name="dimension">trajectory dimension</param>
        /// <param name="isDynamicMode">Indicates whether table length is dimension or double the dimension For values of 2/3 current and next relative cordinates is used.</param>
        /// <param name="isPosAbsolute">In case of dynamic mode points?permanent cordinates/relative </param>
        /// <param name="isCyclic"> Define cyclic behavior</param>
        /// <param name="superimposed">superimpose trajectory table</param>
        /// <param name="execute">execute trajectory table</param>
        public InitTableExArgsIn(double                     constVelocity,
                                 double                     constTime,
                                 MC_BUFFERED_MODE_ENUM      bufferMode,
                                 NC_MOTION_TABLE_TYPE_ENUM  tableType,
                                 MC_COORD_SYSTEM_ENUM       coordSystem,
                                 NC_ONLINE_SPLINE_MODE_ENUM splineMode,
                                 uint                       maxNumberOfPoints,
                                 uint                       underflowThreshold,
                                 ushort                     referencedAxis,
                                 ushort                     dimension,
                                 byte                       isDynamicMode,
                                 byte                       isPosAbsolute,
                                 byte                       isCyclic,
                                 byte                       superimposed,
                                 byte                       execute):this()
        {
            // The chained default constructor has already created the Spare array. Every other
            // field is taken from the arguments as given, with no range checks.
            ConstVelocity = constVelocity;
            ConstTime = constTime;
            BufferMode = bufferMode;
            TableType = tableType;
            CoordSystem = coordSystem;
            SplineMode = splineMode;
            MaxNumberOfPoints = maxNumberOfPoints;
            UnderflowThreshold = underflowThreshold;
            ReferencedAxis = referencedAxis;
            Dimension = dimension;
            IsDynamicMode = isDynamicMode;
            IsPosAbsolute = isPosAbsolute;
            IsCyclic = isCyclic;
            Superimposed = superimposed;
            Execute = execute;
        }

        /// <summary>
        /// Default Ctor
        /// </summary>
        public InitTableExArgsIn()
        {
            // Allocates the spare block so Spare is non-null unless a caller replaces it through
            // the setter; its bytes start at zero.
            Spare = new byte[MaxSpareLength];
        }

        /// <summary>
        /// Builds the wire image: values are swapped into locals first, then copied with
        /// BitConverter at fixed offsets. Header bytes 2-3 and 6-7 are never written and stay zero.
        /// </summary>
        public override byte[] DataOut()
        {
            ushort cmdID        = swap(CommandID);
            short  length       = swap(LengthWithoutHead);
            double constVel     = swap(ConstVelocity);
            double constTime    = swap(ConstTime);
            // Each enum is cast to uint before swapping, so it takes four bytes in the payload
            // whatever its declared base type.
            uint bufferMode     = swap((uint)BufferMode);
            uint tableType      = swap((uint)TableType);
            uint coordSys       = swap((uint)CoordSystem);
            uint splineMode     = swap((uint)SplineMode);
            uint msgsNum        = swap(MaxNumberOfPoints);
            uint uflowThresh    = swap(UnderflowThreshold);
            ushort refAxis      = swap(ReferencedAxis);
            ushort dim          = swap(Dimension);

            // Sizing from Length creates the trailing spare region as zero bytes. With an 88-byte
            // payload the last flag lands at offset 56, and bytes 57 through 95 (39 bytes) stay
            // zero because the Spare array's contents are not copied.
            byte[] dataBuffer = new byte[Length];
            int offset = 0;
            System.BitConverter.GetBytes(cmdID).CopyTo(dataBuffer, offset);
            // Offsets are set absolutely here: the length sits at 4, and the payload starts at 8,
            // after the header.
            offset = 4;
            System.BitConverter.GetBytes(length).CopyTo(dataBuffer, offset);
            offset = 8;
            // Payload offsets are: doubles at 8 and 16, enums at 24, 28, 32 and 36, counters at 40
            // and 44, ushorts at 48 and 50, then one byte per flag from 52.
            System.BitConverter.GetBytes(constVel).CopyTo(dataBuffer, offset);
            offset += sizeof(double);
            System.BitConverter.GetBytes(constTime).CopyTo(dataBuffer, offset);
            offset += sizeof(double);
            System.BitConverter.GetBytes(bufferMode).CopyTo(dataBuffer, offset);
            offset += sizeof(uint);
            System.BitConverter.GetBytes(tableType).CopyTo(dataBuffer, offset);
            offset += sizeof(uint);
            System.BitConverter.GetBytes(coordSys).CopyTo(dataBuffer, offset);
            offset += sizeof(uint);
            System.BitConverter.GetBytes(splineMode).CopyTo(dataBuffer, offset);
            offset += sizeof(uint);
            System.BitConverter.GetBytes(msgsNum).CopyTo(dataBuffer, offset);
            offset += sizeof(uint);
            System.BitConverter.GetBytes(uflowThresh).CopyTo(dataBuffer, offset);
            offset += sizeof(uint);
            System.BitConverter.GetBytes(refAxis).CopyTo(dataBuffer, offset);
            offset += sizeof(ushort);
            System.BitConverter.GetBytes(dim).CopyTo(dataBuffer, offset);
            offset += sizeof(ushort);
            // Flag bytes are single bytes, so they need no swap and are stored directly.
            dataBuffer[offset] = IsDynamicMode;
            offset+= sizeof(byte);
            dataBuffer[offset] = IsPosAbsolute;
            offset += sizeof(byte);
            dataBuffer[offset] = IsCyclic;
            offset += sizeof(byte);
            dataBuffer[offset] = Superimposed;
            offset += sizeof(byte);
            dataBuffer[offset] = Execute;

            return dataBuffer;
        }
    }
}
