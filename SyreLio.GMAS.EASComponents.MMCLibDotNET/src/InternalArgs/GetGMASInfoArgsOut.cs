/*
 * Decodes a device-information reply into a device type byte, three padding bytes, four 32-bit
 * Spear words, a status and an error code. DataIn walks the payload from
 * ExecArgs.headerItemsLength in wire order. Assigning DeviceType first also sets TargetEndianness
 * through ParseDeviceType, so that value is in place before the later swap calls run. The ref
 * overload of DataIn runs the plain one and then copies ErrorID and Status out to the caller.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    public class GetGMASInfoArgsOut : SwapOutParam
    {
        public GetGMASInfoArgsOut()
        {
            // DataIn writes into this array in place, so it must keep at least SpearSize elements.
            _spear = new uint[SpearSize];
        }

        #region Fields
        private byte _deviceType;
        private byte _padding1;
        private byte _padding2;
        private byte _padding3;
        private const int SpearSize = 4;
        private uint[] _spear; // length = 4 sould be
        private ushort _status;
        private short _error;

        #endregion

        #region private members
        /// <summary>
        /// Shared by every instance; the layout is fixed, so Sizeof computes it once and reuses it.
        /// </summary>
        private static int _sizeof = 0;

        #endregion

        #region Properties
        public byte DeviceType
        {
            get { return _deviceType; }
            protected set
            {
                _deviceType = value;
                // Setting the device type also picks the byte order for the base class, so this
                // setter must run before any field that is swapped.
                TargetEndianness = ParseDeviceType(value);
            }
        }

        public byte Padding1
        {
            get { return _padding1; }
            protected set { _padding1 = value; }
        }

        public byte Padding2
        {
            get { return _padding2; }
            protected set { _padding2 = value; }
        }

        public byte Padding3
        {
            get { return _padding3; }
            protected set { _padding3 = value; }
        }

        public uint[] Spear
        {
            get { return _spear; }
            protected set { _spear = value; }
        }

        public override ushort Status
        {
            get { return _status; }
            protected set { _status = value; }
        }

        public override short ErrorID
        {
            get { return _error; }
            protected set { _error = value; }
        }
        #endregion

        #region SwapOutParam

        public override int Sizeof
        {
            get
            {
                if (_sizeof == 0)
                {
                    // 4 one-byte fields + 4 × 4 Spear bytes + 2 status + 2 error = 24 bytes of
                    // payload.
                    _sizeof = 24;
                }
                return _sizeof;
            }
        }

        #endregion
        /// <summary>
        /// Only the value 64 selects little endian; any other byte, for example 0 or 65, falls back
        /// to big endian.
        /// </summary>
        public static Endianness ParseDeviceType(byte value)
        {
            Endianness retVal = Endianness.BigEndian;

            switch (value)
            {
                case 64:
                    retVal = Endianness.LittleEndian;
                    break;

                default:
                    break;
            }

            return retVal;
        }
        #region SwapOutParam
        public override bool DataIn(int length, byte[] data)
        {
            // The length argument is not consulted here: data must hold at least headerItemsLength
            // + 24 bytes, or the indexer or BitConverter throws.
            short index = ExecArgs.headerItemsLength;

            DeviceType = data[index];
            index++;

            Padding1 = data[index];
            index++;

            Padding2 = data[index];
            index++;

            Padding3 = data[index];
            index++;

            for (int i = 0; i < SpearSize; i++)
            {
                Spear[i] = swap(BitConverter.ToUInt32(data, index));
                index += 4;
            }

            Status = swap(BitConverter.ToUInt16(data, index));
            index += 2;

            // The error code is the last field, so the index is not advanced after it.
            ErrorID = swap(BitConverter.ToInt16(data, index));

            return true;
        }

        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            // On false the ref parameters keep the caller's values.
            if (!DataIn(length, data))
                return false;

            error = ErrorID;
            status = Status;

            return true;
        }
        #endregion

    }
}
