/*
 * Decodes a reply listing 16 axis references and 16 device IDs, a status and error code, a
 * 1280-byte block of axis names and a count byte. Both DataIn overloads check the declared payload
 * length at offset 2 and the total buffer length against Sizeof before reading. They then fill the
 * arrays created in the constructor in place. The ref overload repeats the same parse and also
 * hands Status and ErrorID back through its ref parameters.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class GetGroupMemberInfoArgsOUT : SwapOutParam
    {
        public GetGroupMemberInfoArgsOUT()
        {
            _axisRefs = new ushort[16];
            _devsDIs = new ushort[16];
            _axisNames = new byte[1280];
        }

        #region Fields
        private ushort[] _axisRefs;
        private ushort[] _devsDIs;

        private ushort _status;
        private short _errID;

        private byte[] _axisNames;
        private byte _num;
        #endregion

        #region Private members
        /// <summary>
        /// Shared by all instances and filled on the first Sizeof call.
        /// </summary>
        private static int ClassSize = 0;
        #endregion

        #region Properties
        public ushort[] AxisReferences
        {
            get { return _axisRefs; }
            set { _axisRefs = value; }
        }
        public ushort[] DeviceIDs
        {
            get { return _devsDIs; }
            set { _devsDIs = value; }
        }
        #region SwapOutParam
        public override ushort Status
        {
            get { return _status; }
            protected set { _status = value; }
        }

        public override short ErrorID
        {
            get { return _errID; }
            protected set { _errID = value; }
        }
        #endregion
        public byte[] AxisNames
        {
            get { return _axisNames; }
            set { _axisNames = value; }
        }
        public byte NumAxises
        {
            get { return _num; }
            set { _num = value; }
        }
        #endregion

        #region SwapOutParam
        public override int Sizeof
        {
            get
            {
                // The early return keeps the += sequence below from running again and doubling the
                // cached size.
                if (ClassSize != 0)
                    return ClassSize;

                ClassSize += 16 * 2;
                ClassSize += 16 * 2;
                ClassSize += 4;
                ClassSize += 1280;
                ClassSize += 1;
                ClassSize += 1;

                // 32 + 32 + 4 + 1280 + 1 + 1 = 1350.
                return ClassSize;
            }
        }

        public override bool DataIn(int length, byte[] data)
        {
            if (length < (int)ExecArgs.headerItemsLength)
                return false;

            // The 16-bit value at offset 2 holds the declared payload length and is swapped like
            // every other field.
            int preMsgLength = swap(BitConverter.ToUInt16(data, 2));

            // Both sizes must match exactly: with Sizeof 1350, only a 1350 + headerItemsLength
            // byte buffer that also declares 1350 passes.
            if ((preMsgLength != Sizeof) || (length != (Sizeof + ExecArgs.headerItemsLength)))
                return false;

            // Payload offsets: references at +0, device IDs at +32, status at +64, error at +66,
            // names at +68 and the count at +1348.
            uint index = ExecArgs.headerItemsLength;
            int i = 0;

            for (i = 0; i < 16; i++)
            {
                _axisRefs[i] = swap(BitConverter.ToUInt16(data, (int)(index + (i * 2))));
            }

            // After the loop i is 16, so the index advances by 32 bytes.
            index += (uint)(i * 2);

            for (i = 0; i < 16; i++)
            {
                _devsDIs[i] = swap(BitConverter.ToUInt16(data, (int)(index + (i * 2))));
            }

            index += (uint)(i * 2);

            _status = swap(BitConverter.ToUInt16(data, (int)index));
            index += 2;

            _errID = swap(BitConverter.ToInt16(data, (int)index));
            index += 2;

            // Name bytes are copied raw, without swap; AxisNames must hold at least 1280 bytes if
            // it is replaced through its setter.
            for (i = 0; i < 1280; i++)
            {
                _axisNames[i] = data[index + i];
            }

            index += (uint)(i);

            _num = data[index];

            return true;
        }

        /// <summary>
        /// Same validation and layout as the overload above, so any change to the wire format must
        /// be made in both.
        /// </summary>
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            if (length < (int)ExecArgs.headerItemsLength)
                return false;

            int preMsgLength = swap(BitConverter.ToUInt16(data, 2));

            if ((preMsgLength != Sizeof) || (length != (Sizeof + ExecArgs.headerItemsLength)))
                return false;

            uint index = ExecArgs.headerItemsLength;
            int i = 0;

            for (i = 0; i < 16; i++)
            {
                _axisRefs[i] = swap(BitConverter.ToUInt16(data, (int)(index + (i * 2))));
            }

            index += (uint)(i * 2);

            for (i = 0; i < 16; i++)
            {
                _devsDIs[i] = swap(BitConverter.ToUInt16(data, (int)(index + (i * 2))));
            }

            index += (uint)(i * 2);

            // The chained assignment stores the swapped value in the field and the ref parameter
            // at once.
            status = _status = swap(BitConverter.ToUInt16(data, (int)index));
            index += 2;

            error = _errID = swap(BitConverter.ToInt16(data, (int)index));
            index += 2;

            for (i = 0; i < 1280; i++)
            {
                _axisNames[i] = data[index + i];
            }

            index += (uint)(i);

            _num = data[index];

            return true;
        }
        #endregion
    }
}
