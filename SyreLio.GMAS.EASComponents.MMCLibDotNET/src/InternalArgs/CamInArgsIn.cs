/*
 * Builds the frame that starts cam motion of a slave axis against a master, command 0x20FC. The
 * slave goes into the inherited AxisReference and everything else into private fields. These are
 * set one by one or through the full constructor, which chains to the slave-only one for the
 * reference and the spare buffer. DataOut writes the header with the payload length from
 * LengthWithoutHead, then six doubles, six 32-bit values with the enums cast to UInt32, the master
 * axis and two flag bytes. The payload size is computed once and cached in a static that every
 * instance shares.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    public class CamInArgsIn : SwapInParam
    {
        private double _masterOffset;
        private double _slaveOffset;
        private double _masterScaling;
        private double _slaveScaling;
        private double _masterStartDistance;
        private double _masterSyncPosition;
        private ECAM_VALUE_SRC_ENUM _masterValueSource;
        private MC_BUFFERED_MODE_ENUM _bufferMode;
        private UInt32 _startMode;
        private CURVE_TYPE_ENUM _curveType;
        private ECAM_PERIODIC_ENUM _periodicMode;
        private UInt32 _camTableID;
        private UInt16 _master;
        private Byte _autoOffset;
        private Byte _execute;
        /// <summary>
        /// Allocated at MaxSpareLength bytes by the constructor and counted in the frame size.
        /// DataOut does not copy it, so its part of the frame is zero.
        /// </summary>
        private Byte[] _spare;
        
        /// <summary>
        /// Spare bytes reserved in the payload. This is the first term of the size sum in
        /// LengthWithoutHead.
        /// </summary>
        private const int MaxSpareLength = 36;

        /// <summary>
        /// Static cache for LengthWithoutHead. Zero means not yet computed, and once set the value
        /// is shared by all instances for the life of the process.
        /// </summary>
        private static Int16 _sizeof = 0;

        public double MasterOffset
        {
            get { return _masterOffset; }
            set { _masterOffset = value; }
        }

        public double SlaveOffset
        {
            get { return _slaveOffset; }
            set { _slaveOffset = value; }
        }

        public double MasterScaling
        {
            get { return _masterScaling; }
            set { _masterScaling = value; }
        }

        public double SlaveScaling
        {
            get { return _slaveScaling; }
            set { _slaveScaling = value; }
        }

        public double MasterStartDistance
        {
            get { return _masterStartDistance; }
            set { _masterStartDistance = value; }
        }

        public double MasterSyncPosition
        {
            get { return _masterSyncPosition; }
            set { _masterSyncPosition = value; }
        }

        public ECAM_VALUE_SRC_ENUM MasterValueSource
        {
            get { return _masterValueSource; }
            set { _masterValueSource = value; }
        }

        public MC_BUFFERED_MODE_ENUM BufferMode
        {
            get { return _bufferMode; }
            set { _bufferMode = value; }
        }

        public UInt32 StartMode
        {
            get { return _startMode; }
            set { _startMode = value; }
        }

        public CURVE_TYPE_ENUM CurveType
        {
            get { return _curveType; }
            set { _curveType = value; }
        }

        public ECAM_PERIODIC_ENUM PeriodicMode
        {
            get { return _periodicMode; }
            set { _periodicMode = value; }
        }

        public UInt32 CamTableID
        {
            get { return _camTableID; }
            set { _camTableID = value; }
        }

        public UInt16 Master
        {
            get { return _master; }
            set { _master = value; }
        }

        public Byte AutoOffset
        {
            get { return _autoOffset; }
            set { _autoOffset = value; }
        }

        public Byte Execute
        {
            get { return _execute; }
            set { _execute = value; }
        }

        public Byte[] Spare
        {
            get { return _spare; }
            set { _spare = value; }
        }

        public override UInt16 CommandID
        {
            get { return 0x20FC; }
        }

        public Int16 Length
        {
            // Full frame size: the 8-byte header plus the payload.
            get { return (Int16)(8 + LengthWithoutHead); }
        }

        public Int16 LengthWithoutHead
        {
            get 
            {
                // Computed on first access. The sum uses only constants and type sizes, never
                // instance fields, so one cached value serves every instance.
                if (_sizeof == 0)
                {
                    // Worked example: 36 + 12 = 48, +8 = 56, +2 = 58, +38 = 96, then each enum
                    // adds the size of its underlying type. With four Int32-backed enums that is
                    // 96 + 16 = 112, and Length is 120.
                    _sizeof = MaxSpareLength + 12;
                    _sizeof += 8; // command ID, length
                    _sizeof += 2; // Slave value
                    _sizeof += 38;
                    // Marshal.SizeOf of the underlying type gives 1, 2, 4 or 8 bytes, so changing
                    // an enum's base type changes the frame size. DataOut still writes each enum
                    // as 4 bytes.
                    _sizeof += (Int16)Marshal.SizeOf(Enum.GetUnderlyingType(typeof(ECAM_VALUE_SRC_ENUM)));
                    _sizeof += (Int16)Marshal.SizeOf(Enum.GetUnderlyingType(typeof(MC_BUFFERED_MODE_ENUM)));
                    _sizeof += (Int16)Marshal.SizeOf(Enum.GetUnderlyingType(typeof(CURVE_TYPE_ENUM)));
                    _sizeof += (Int16)Marshal.SizeOf(Enum.GetUnderlyingType(typeof(ECAM_PERIODIC_ENUM)));
                }

                return _sizeof; 
            }
        }

        /// <summary>
        /// Assigns through the properties after the chained constructor has set AxisReference and
        /// allocated Spare.
        /// </summary>
        public CamInArgsIn(UInt16 slave, double masterOffset, double slaveOffset, double masterScaling, double slaveScaling, double masterStartDistance, 
            double masterSyncPosition, ECAM_VALUE_SRC_ENUM masterValueSource, MC_BUFFERED_MODE_ENUM bufferMode, UInt32 startMode,
            CURVE_TYPE_ENUM curveType, ECAM_PERIODIC_ENUM periodicMode, UInt32 camTableID, UInt16 master, Byte autoOffset, Byte execute)
            :this(slave)
        {
            MasterOffset = masterOffset;
            SlaveOffset = slaveOffset;
            MasterScaling = masterScaling;
            SlaveScaling = slaveScaling;
            MasterStartDistance = masterStartDistance;
            MasterSyncPosition = masterSyncPosition;
            MasterValueSource = masterValueSource;
            BufferMode = bufferMode;
            StartMode = startMode;
            CurveType = curveType;
            PeriodicMode = periodicMode;
            CamTableID = camTableID;
            Master = master;
            AutoOffset = autoOffset;
            Execute = execute;
        }

        public CamInArgsIn(UInt16 slave)
        {
            this.AxisReference = slave;
            // Both constructors pass through here, so every instance gets a non-null Spare of
            // MaxSpareLength bytes.
            this.Spare = new Byte[MaxSpareLength];
        }

        public override byte[] DataOut()
        {
            UInt16 command = this.swap(this.CommandID);
            // The payload length comes straight from LengthWithoutHead, which equals Length − 8.
            Int16 length = this.swap(this.LengthWithoutHead);
            UInt16 AxisRef = this.swap(this.AxisReference);

            double masterOffset = this.swap(MasterOffset);
            double slaveOffset = this.swap(SlaveOffset);
            double masterScaling = this.swap(MasterScaling);
            double slaveScaling = this.swap(SlaveScaling);
            double masterStartDistance = this.swap(MasterStartDistance);
            double masterSyncPosition = this.swap(MasterSyncPosition);
            // Enums are widened to UInt32, so each takes exactly 4 bytes in the frame, whatever
            // its declared base type.
            UInt32 masterValueSource = this.swap((UInt32)MasterValueSource);
            UInt32 bufferMode = this.swap((UInt32)BufferMode);
            UInt32 startMode = this.swap(StartMode);
            UInt32 curveType = this.swap((UInt32)CurveType);
            UInt32 periodicMode = this.swap((UInt32)PeriodicMode);
            UInt32 camTableID = this.swap(CamTableID);
            // The master axis is a 16-bit reference, written just before the two flag bytes.
            UInt16 master = this.swap(Master);

            Byte[] outBuffer = new Byte[this.Length];

            // Header offsets are assigned absolutely, as 4, 6 and 8, and bytes 2 and 3 stay zero.
            Int32 index = 0;
            BitConverter.GetBytes(command).CopyTo(outBuffer, index); index = 4;
            BitConverter.GetBytes(length).CopyTo(outBuffer, index); index = 6;
            BitConverter.GetBytes(AxisRef).CopyTo(outBuffer, index); index = 8;

            BitConverter.GetBytes(masterOffset).CopyTo(outBuffer, index); index += 8;
            BitConverter.GetBytes(slaveOffset).CopyTo(outBuffer, index); index += 8;
            BitConverter.GetBytes(masterScaling).CopyTo(outBuffer, index); index += 8;
            BitConverter.GetBytes(slaveScaling).CopyTo(outBuffer, index); index += 8;
            BitConverter.GetBytes(masterStartDistance).CopyTo(outBuffer, index); index += 8;
            BitConverter.GetBytes(masterSyncPosition).CopyTo(outBuffer, index); index += 8;
            BitConverter.GetBytes(masterValueSource).CopyTo(outBuffer, index); index += 4;
            BitConverter.GetBytes(bufferMode).CopyTo(outBuffer, index); index += 4;
            BitConverter.GetBytes(startMode).CopyTo(outBuffer, index); index += 4;
            BitConverter.GetBytes(curveType).CopyTo(outBuffer, index); index += 4;
            BitConverter.GetBytes(periodicMode).CopyTo(outBuffer, index); index += 4;
            BitConverter.GetBytes(camTableID).CopyTo(outBuffer, index); index += 4;
            BitConverter.GetBytes(master).CopyTo(outBuffer, index); index += 2;

            // The flags are single bytes written unswapped. The data ends at offset 83 (8 + 48 +
            // 24 + 2 + 2 = 84 bytes written), and everything after it in the buffer stays zero.
            outBuffer[index] = this.AutoOffset;
            index++;
            outBuffer[index] = this.Execute;
            return outBuffer;
        }
    }
}
