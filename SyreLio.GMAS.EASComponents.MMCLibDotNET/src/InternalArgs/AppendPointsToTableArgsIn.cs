/*
 * Serializes a block of motion-table points for command 0x10D8 into a fixed 1392-byte frame.
 * Callers fill the 170-entry point buffer and the table settings through the properties. DataOut
 * then writes the 8-byte header, all 170 doubles through the 64-bit swap overload, and the
 * trailing integer and flag fields in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Text;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class AppendPointsToTableArgsIN : SwapInParam
    {
        /// <summary>
        /// Allocated once with 170 entries in the constructor. DataOut serializes all of them,
        /// whatever NumberOfPoints holds.
        /// </summary>
        double[] dTable;
        NC_MOTION_TABLE_TYPE_ENUM eTableType;
        UInt32 hMemHandle;
        UInt32 ulStartIndex;
        UInt32 ulNumberOfPoints;
        UInt16 usAxisRef;
        Byte ucIsTimeAbsolute;
        Byte ucIsAutoAppend;
        
        public double[] Table
        {
            get { return dTable; }
            // Copies into the existing buffer instead of replacing it. A shorter array leaves the
            // remaining entries unchanged, and one longer than 170 makes Array.CopyTo throw.
            set { value.CopyTo(dTable, 0); }
        }
        public NC_MOTION_TABLE_TYPE_ENUM TableType
        {
            get { return eTableType; }
            set { eTableType = value; }
        }
        public UInt32 MemHandle
        {
            get { return hMemHandle; }
            set { hMemHandle = value; }
        }

        public UInt32 StartIndex
        {
            get { return ulStartIndex; }
            set { ulStartIndex = value; }
        }

        public UInt32 NumberOfPoints
        {
            get { return ulNumberOfPoints; }
            set { ulNumberOfPoints = value; }
        }

        public Byte AbsTime
        {
            get { return ucIsTimeAbsolute; }
            set { ucIsTimeAbsolute = value; }
        }

        public Byte AutoAppend
        {
            get { return ucIsAutoAppend; }
            set { ucIsAutoAppend = value; }
        }

        public Int16 Length
        {
            // Fixed size. The 8-byte header plus 170 × 8 doubles is 1368. Adding 16 for four
            // UInt32 fields, 2 for the axis reference and 2 flag bytes gives 1388, so bytes 1388
            // to 1391 stay zero.
            get { return 1392; }
        }

        public override UInt16 CommandID
        {
            get { return 0x10D8; }
        }

        public AppendPointsToTableArgsIN() : base()
        {
            dTable = new double[170];
            // Only assigned here, and no property exposes it, so the payload axis field is zero.
            // Header bytes 6 and 7 are not written by DataOut.
            usAxisRef = 0;
        }

        public override Byte[] DataOut()
        {
            UInt16 command = this.swap(this.CommandID);
            Int16 license = this.swap((Int16)(this.Length - 8));

            Byte[] outBuffer = new Byte[this.Length];
            BitConverter.GetBytes(command).CopyTo(outBuffer, 0);
            BitConverter.GetBytes(license).CopyTo(outBuffer, 4); 
            Int32 index = 8;
            for (Int32 i = 0; i < 170; i++)
            {
                UInt64 temp;
                // The double is swapped into a UInt64, so BitConverter emits its 8 raw bytes at
                // the running index.
                this.swap(dTable[i], out temp);
                BitConverter.GetBytes(temp).CopyTo(outBuffer, index);
                index += 8;
            }

            UInt32 tableType = (UInt32)eTableType;
            BitConverter.GetBytes(this.swap(tableType)).CopyTo(outBuffer, index); index += 4;
            BitConverter.GetBytes(this.swap(hMemHandle)).CopyTo(outBuffer, index); index += 4;
            BitConverter.GetBytes(this.swap(ulStartIndex)).CopyTo(outBuffer, index); index += 4;
            BitConverter.GetBytes(this.swap(ulNumberOfPoints)).CopyTo(outBuffer, index); index += 4;
            BitConverter.GetBytes(this.swap(usAxisRef)).CopyTo(outBuffer, index); index += 2;

            outBuffer[index] = this.ucIsTimeAbsolute; index++;
            outBuffer[index] = this.ucIsAutoAppend;
            return outBuffer;
        }

    }
}
