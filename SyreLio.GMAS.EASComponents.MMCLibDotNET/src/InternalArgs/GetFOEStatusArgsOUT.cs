/*
 * Decodes the FOE status reply into an FOEStatus object exposed through StatusFOE. Its status and
 * error fields also back the Status and ErrorID overrides. Both DataIn overloads check the
 * declared size and total length against FOEStatus.DataSize and then run the same fixed-offset
 * parse. The ref overload also writes status and error into its arguments.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// checked: OK
    /// </summary>
    class GetFOEStatusArgsOUT : SwapOutParam
    {
        private FOEStatus dataStruct;
        public FOEStatus StatusFOE
        {
            get
            {
                return dataStruct;
            }
        }

        #region SwapOutParam Members
        public override ushort Status
        {
            get { return dataStruct.usStatus; }
            protected set { dataStruct.usStatus = value; }
        }
        public override short ErrorID
        {
            get { return dataStruct.usErrorID; }
            protected set { dataStruct.usErrorID = value; }
        }
        static int ClassSize = 0;
        public override int Sizeof
        {
            get
            {
                if (ClassSize != 0)
                    return ClassSize;
                // The accepted size comes from FOEStatus.DataSize, computed once and cached in the
                // static.
                ClassSize = FOEStatus.DataSize;
                return ClassSize;
            }
        }
        #endregion

        #region SwapOutParam Members
        public GetFOEStatusArgsOUT()
        {
            dataStruct = new FOEStatus();
        }

        public override bool DataIn(int length, byte[] data)
        {
            if (length < g_MIN_SIZE_RESPONSE)
                return false;
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + g_MIN_SIZE_RESPONSE)
                return false;

            // Layout from offset 8: status at 8, error at 10, FOE status at 12, then 96 slave
            // entries, then three single bytes.
            int offSet = 8;
            // parse status field
            dataStruct.usStatus = swap(BitConverter.ToUInt16(data, offSet));
            offSet += 2;				// Advance
            // parse error field
            dataStruct.usErrorID = swap(BitConverter.ToInt16(data, offSet));
            offSet += 2;				// Advance
            // parse FOE status
            dataStruct.sFOEStatus = swap(BitConverter.ToInt16(data, offSet));
            offSet += 2;				// Advance

            // Each of the 96 entries is a slave ID and an error ID of 2 bytes each, so the table
            // spans offsets 14 to 397. pstSlavesErrorID must hold at least 96 entries.
            for (int i = 0; i < 96; i++)
            {
                dataStruct.pstSlavesErrorID[i].usSlaveID = swap(BitConverter.ToUInt16(data, offSet));
                offSet += 2;
                dataStruct.pstSlavesErrorID[i].sErrorID = swap(BitConverter.ToInt16(data, offSet));
                offSet += 2;
            }

            // Slave count at 398, progress at 399 and the started flag at 400; the parse reads 393
            // body bytes in all.
            dataStruct.ucNumOfSlaves = data[offSet];
            offSet += 1;
            dataStruct.ucProgress = data[offSet];
            offSet += 1;
            dataStruct.ucFOEStarted = data[offSet];

            return true;
        }
        #endregion

        #region InternalArgs Members

        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            // Repeats the parse of the two-argument overload rather than calling it. Status and
            // error go to the ref arguments in the same statement that fills dataStruct, and the
            // arguments stay unchanged when a check fails.
            if (length < g_MIN_SIZE_RESPONSE)
                return false;
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + g_MIN_SIZE_RESPONSE)
                return false;

            int offSet = 8;
            // parse status field
            ushort tempStatus = status = dataStruct.usStatus = swap(BitConverter.ToUInt16(data, offSet));
            offSet += 2;				// Advance
            // parse error field
            short tempErrorID = error = dataStruct.usErrorID = swap(BitConverter.ToInt16(data, offSet));
            offSet += 2;				// Advance
            // parse FOE status
            dataStruct.sFOEStatus = swap(BitConverter.ToInt16(data, offSet));
            offSet += 2;				// Advance

            for (int i = 0; i < 96; i++)
            {
                dataStruct.pstSlavesErrorID[i].usSlaveID = swap(BitConverter.ToUInt16(data, offSet));
                offSet += 2;
                dataStruct.pstSlavesErrorID[i].sErrorID = swap(BitConverter.ToInt16(data, offSet));
                offSet += 2;
            }

            dataStruct.ucNumOfSlaves = data[offSet];
            offSet += 1;
            dataStruct.ucProgress = data[offSet];
            offSet += 1;
            dataStruct.ucFOEStarted = data[offSet];

            return true;
        }

        #endregion
    }
}
