/*
 * Parses the four-byte reply to the PI bulk-read configuration command into a status word and an
 * error ID. It accepts only a 12-byte frame whose swapped size field at offset 2 equals 4.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    class ConfigPIBulkreadArgsOUT : SwapOutParam
    {
        private UInt16 usStatus;
        private Int16 usErrorID;
        public override ushort Status { get => usStatus; protected set => usStatus = value; }
        public override short ErrorID { get => usErrorID; protected set => usErrorID = value; }
        public override int Sizeof => 4;
        public int SizeofWithHead => this.Sizeof + 8;
        
        public override bool DataIn(int length, byte[] data)
        {

            if (length != SizeofWithHead)
                return false;
            if (swap(BitConverter.ToUInt16(data, 2)) != this.Sizeof)
                return false;
            // The status is read at offset 8 and the error ID at offset 10, directly after the
            // header.
            this.usStatus = swap(BitConverter.ToUInt16(data, 8));
            this.usErrorID = swap(BitConverter.ToInt16(data, 10));

            return true;
        }

        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            // Reuses the validation and parsing above, then copies the results out. On false, the
            // ref arguments are left untouched.
            if (!this.DataIn(length, data))
                return false;
            error = this.ErrorID;
            status = this.Status;
            return true;
        }
    }
}
