/*
 * Reads the controller's reply to a group-parameter write into a handle, status, error id and
 * problematic entry index. DataIn accepts either a full reply whose header length matches Sizeof
 * or a status-only reply whose header length is 8, and returns false for anything else.
 */
using DraleLix.GMAS.MMCLibDotNET;
using DraleLix.Common.EASComponents;
using System;
using SyreLio.GMAS.EASComponents.MMCLibDotNET;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class WriteGroupParametersArgsOUT : SwapOutParam
    {
        private uint _uiHndl;
        private ushort _usStatus;
        private short _usErrorID;
        private byte _ucProblematicEntry;
        private static int _classSize = 0;

        public uint Hndl
        {
            get
            {
                return this._uiHndl;
            }

            protected set
            {
                this._uiHndl = value;
            }
        }

        public override ushort Status
        {
            get
            {
                return this._usStatus;
            }

            protected set
            {
                this._usStatus = value;
            }
        }

        public override short ErrorID
        {
            get
            {
                return this._usErrorID;
            }

            protected set
            {
                this._usErrorID = value;
            }
        }

        public byte ProblematicEntry
        {
            get
            {
                return this._ucProblematicEntry;
            }

            protected set
            {
                this._ucProblematicEntry = value;
            }
        }

        public override int Sizeof
        {
            // Cached in a static after the first read; the sum is 12, with the error id slot
            // counted as 4 bytes.
            get 
            {
                if (_classSize == 0)
                    _classSize = 4 + 2 + 4 + 1 + 1;
                return _classSize; 
            }
        }

        /// <summary>
        /// The length field comes from header bytes 2 and 3; a 20-byte buffer with that field at 12
        /// is parsed in full, and anything shorter than 8 bytes is rejected.
        /// </summary>
        public override bool DataIn(int length, Byte[] data)
        {

            if (length < 8)
            {
                return false;
            }

            ushort tempLength = swap(BitConverter.ToUInt16(data, 2));

            if (tempLength != this.Sizeof || length != this.Sizeof + 8)
            {
                // A status-only reply carries the status at offset 4 and the error id at offset 6,
                // and the handle and entry are set to zero.
                if (tempLength == 8)
                {
                    this.Status = swap(BitConverter.ToUInt16(data, 4));
                    this.ErrorID = swap(BitConverter.ToInt16(data, 6));
                    this.Hndl = 0;
                    this.ProblematicEntry = 0;
                    return true;
                }
                else
                {
                    return false;
                }
            }

            int temp = 8;
            this.Hndl = this.swap(BitConverter.ToUInt32(data, temp));
            temp += 4;

            this.Status = this.swap(BitConverter.ToUInt16(data, temp));
            temp += 2;

            // The error id comes from the first two bytes of its 4-byte slot at 14 to 17, so the
            // problematic entry byte is read at offset 18.
            this.ErrorID = this.swap(BitConverter.ToInt16(data, temp));
            temp += 4;

            this.ProblematicEntry = data[temp];

            return true;
        }
    }
}
