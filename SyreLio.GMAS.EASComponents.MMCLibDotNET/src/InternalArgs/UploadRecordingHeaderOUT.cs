/*
 * Decodes the controller's reply to the upload-recording-header request into an internal header
 * struct, and converts that struct to the public header type. The constructor allocates the
 * fixed-size arrays: 32 channel descriptors, 8 reserved words, 3 spare words and 948 padding
 * bytes. DataIn later fills these arrays in place by index, so it must run on an instance built by
 * that constructor. Either DataIn overload first checks that the frame is exactly the 8-byte
 * header plus Sizeof bytes. It then walks the payload field by field with a running offset. Status
 * and ErrorID read straight through to the struct, so they reflect the last successful DataIn.
 */
using System;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.AuxiliaryDataTypes;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    // _MC_UPLOADRECORDER_HEADER_PARAM
    internal struct UploadRecorderHeaderParam
    {
        public uint Dummy;                     // dummy parameter, for future use
        public uint Rc;                        // Number of recorded channels
        public uint Rg;                        // Recorded group information: Bit #0: None, Bit #1: Drive #1 (Even channels), Bit #2: Drive #2 (Even channels, Bit #16: None, Bit #17: Drive #1 (Odd channels), Bit #18: Drive #2 (Odd channels)
        public uint Rl;                        // Recorded data length - number of data indexes
        public SAxis2ChannelDescriptor[] Rv;   // channel Description. 32 data elements of type SAxis2ChannelDescriptor
        public uint[] Rp;                      // Reserved for adding additional paramerters. 8 data elements of type uint32_t
        public uint Ti;                        // [µs] Task interval (For internal use -Do not use!)
        public uint Ts;                        // [µs] Sample time - multiple of the task interval (For internal use -Do not use!)
        public uint[] Spare;                   // Reserved for future use. 3 elements of type uint32_t
        public UInt16 Status;                  // motion status 
        public short ErrorID;                  // error code 
        public byte[] DummyArr;                // dummy array, for future use 

        /// <summary>
        /// The public header that GetRecordingDataHeader hands out carries the same fields.
        /// </summary>
        public static implicit operator MMCLibDotNET.UploadRecorderHeaderParam(UploadRecorderHeaderParam h)
        {
            // Scalars are copied one by one. DummyArr is not carried over to the public header.
            var r = new MMCLibDotNET.UploadRecorderHeaderParam { Dummy = h.Dummy, Rc = h.Rc, Rg = h.Rg, Rl = h.Rl, Ti = h.Ti, Ts = h.Ts, Status = h.Status, ErrorID = h.ErrorID };
            // Each array copy stops at the shorter of the two arrays. A null or short source
            // leaves the remaining target entries as they were, and extra source entries are
            // dropped.
            for (int i = 0; h.Rv != null && i < h.Rv.Length && i < r.Rv.Length; i++)
                r.Rv[i] = new RecordValueParam { Value = h.Rv[i].Value, Type = h.Rv[i].Type, Factor = h.Rv[i].Factor };
            if (h.Rp != null) Array.Copy(h.Rp, r.Rp, Math.Min(h.Rp.Length, r.Rp.Length));
            if (h.Spare != null) Array.Copy(h.Spare, r.Spare, Math.Min(h.Spare.Length, r.Spare.Length));
            return r;
        }
    }

    // _MC_UPLOADRECORDER_HEADER OUT Args
    internal class UploadRecordingHeaderOUT : SwapOutParam
    {
        /// <summary>
        /// Holds the decoded header. DataIn overwrites its scalar fields and its array contents in
        /// place.
        /// </summary>
        private UploadRecorderHeaderParam dataStruct;
        /// <summary>
        /// Static, so the wire size is computed once and shared by every instance.
        /// </summary>
        private static int ClassSize = 0;
        /// <summary>
        /// Because the header is a struct, Data returns a copy. Its array fields still refer to
        /// this instance's arrays, which the next DataIn overwrites.
        /// </summary>
        public UploadRecorderHeaderParam Data
        {
            get { return this.dataStruct; }
        }

        /// <summary>
        /// Backed by dataStruct.Status rather than a separate field, so both DataIn overloads keep
        /// it current.
        /// </summary>
        public override ushort Status
        {
            get { return dataStruct.Status; }
            protected set { dataStruct.Status = value; }
        }

        public override short ErrorID
        {
            get { return dataStruct.ErrorID; }
            protected set { dataStruct.ErrorID = value; }
        }

        public override int Sizeof
        {
            get
            {
                // Payload size is 16 + 384 + 32 + 8 + 12 + 2 + 2 + 948 = 1404 bytes, so a valid
                // frame is 1412 bytes with the header. The 384 is 32 descriptors of 12 bytes each:
                // two uint32 values and a 4-byte float.
                if (ClassSize == 0)
                {
                    ClassSize = 0;
                    ClassSize += 16; // 4*uint32_t
                    ClassSize += 384; // sizeof(SAxis2ChannelDescriptor) = 12; Rv[32];
                    ClassSize += 32; //8 * uint32_t Rp[8];
                    ClassSize += 8; // 2*uint32_t Ti + Ts; 
                    ClassSize += 12; //3 * uint32_t Spare[3];
                    ClassSize += 2; //uint16_t dataStruct.Status; 
                    ClassSize += 2; //int16_t dataStruct.ErrorID; 
                    ClassSize += 948; //byte DummyArr[948] - dummy array, for future use 
                    return ClassSize;
                }
                else
                    return ClassSize;
            }
        }

        public UploadRecordingHeaderOUT()
        {
            // The arrays must be allocated here with exactly these counts, because DataIn writes
            // into them by index without allocating.
            dataStruct = new UploadRecorderHeaderParam();
            dataStruct.Rv = new SAxis2ChannelDescriptor[32];
            dataStruct.Rp = new uint[8];
            dataStruct.Spare = new uint[3];
            dataStruct.DummyArr = new byte[948];
        }

        public override bool DataIn(int length, byte[] data)
        {
            // A frame shorter than the header has no readable length field at offset 2.
            if (length < 8)
                return false;

            ushort tmp = swap(BitConverter.ToUInt16(data, 2)); // compare the length to the argument Length
            // The payload length declared in the header must equal Sizeof, which is 1404.
            if (tmp != Sizeof)
                return false;
            // The actual byte count must also equal header plus payload, 1412 bytes. This check
            // keeps every read below inside the array.
            if (length != Sizeof + 8)
                return false;
            // The payload starts after the 8-byte header. Each field is read with BitConverter,
            // passed through swap, and the offset is advanced by the field's size.
            int DataInitLocation = 8;
            dataStruct.Dummy = swap(BitConverter.ToUInt32(data, DataInitLocation));
            DataInitLocation += sizeof(uint);

            dataStruct.Rc = swap(BitConverter.ToUInt32(data, DataInitLocation));
            DataInitLocation += sizeof(uint);

            dataStruct.Rg = swap(BitConverter.ToUInt32(data, DataInitLocation));
            DataInitLocation += sizeof(uint);

            dataStruct.Rl = swap(BitConverter.ToUInt32(data, DataInitLocation));
            DataInitLocation += sizeof(uint);

            // Descriptor 0 starts at offset 24 and descriptor 31 at 396, so the table ends at 408.
            // Factor is a 4-byte float read by SwapIn.
            for (int ii = 0; ii < 32; ii++)// Rv
            {
                dataStruct.Rv[ii].Value = swap(BitConverter.ToUInt32(data, DataInitLocation));
                DataInitLocation += sizeof(uint);
                dataStruct.Rv[ii].Type = swap(BitConverter.ToUInt32(data, DataInitLocation));
                DataInitLocation += sizeof(uint);
                SwapIn(data, DataInitLocation, out dataStruct.Rv[ii].Factor);
                DataInitLocation += sizeof(uint);//4byte for float
            }

            // The reserved words occupy offsets 408 to 439.
            for (int ii = 0; ii < 8; ii++)
            {
                dataStruct.Rp[ii] = swap(BitConverter.ToUInt32(data, DataInitLocation));
                DataInitLocation += sizeof(uint);
            }

            // Ti is at 440 and Ts at 444, then the spare words fill 448 to 459.
            dataStruct.Ti = swap(BitConverter.ToUInt32(data, DataInitLocation));
            DataInitLocation += sizeof(uint);

            dataStruct.Ts = swap(BitConverter.ToUInt32(data, DataInitLocation));
            DataInitLocation += sizeof(uint);

            for (int ii = 0; ii < 3; ii++)
            {
                dataStruct.Spare[ii] = swap(BitConverter.ToUInt32(data, DataInitLocation));
                DataInitLocation += sizeof(uint);
            }
            // Status is at offset 460 and ErrorID at 462.
            dataStruct.Status = swap(BitConverter.ToUInt16(data, DataInitLocation));
            DataInitLocation += sizeof(ushort);

            dataStruct.ErrorID = swap(BitConverter.ToInt16(data, DataInitLocation));
            DataInitLocation += sizeof(short);

            // The last 948 bytes, offsets 464 to 1411, are copied raw without byte swapping.
            for (int ii = 0; ii < 948; ii++)
            {
                dataStruct.DummyArr[ii] = data[DataInitLocation + ii];
            }
            return true;
        }

        /// <summary>
        /// This overload parses exactly like the two-argument one. It also hands the decoded status
        /// and error code back through the ref parameters, which change only when every length
        /// check passes.
        /// </summary>
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            if (length < 8)
                return false;

            ushort tmp = swap(BitConverter.ToUInt16(data, 2)); // compare the length to the argument Length
            if (tmp != Sizeof)
                return false;
            if (length != Sizeof + 8)
                return false;
            int DataInitLocation = 8;
            dataStruct.Dummy = swap(BitConverter.ToUInt32(data, DataInitLocation));
            DataInitLocation += sizeof(uint);

            dataStruct.Rc = swap(BitConverter.ToUInt32(data, DataInitLocation));
            DataInitLocation += sizeof(uint);

            dataStruct.Rg = swap(BitConverter.ToUInt32(data, DataInitLocation));
            DataInitLocation += sizeof(uint);

            dataStruct.Rl = swap(BitConverter.ToUInt32(data, DataInitLocation));
            DataInitLocation += sizeof(uint);

            for (int ii = 0; ii < 32; ii++)// Rv
            {
                dataStruct.Rv[ii].Value = swap(BitConverter.ToUInt32(data, DataInitLocation));
                DataInitLocation += sizeof(uint);
                dataStruct.Rv[ii].Type = swap(BitConverter.ToUInt32(data, DataInitLocation));
                DataInitLocation += sizeof(uint);
                SwapIn(data, DataInitLocation, out dataStruct.Rv[ii].Factor);
                DataInitLocation += sizeof(uint);//4byte for float
            }

            for (int ii = 0; ii < 8; ii++)
            {
                dataStruct.Rp[ii] = swap(BitConverter.ToUInt32(data, DataInitLocation));
                DataInitLocation += sizeof(uint);
            }

            dataStruct.Ti = swap(BitConverter.ToUInt32(data, DataInitLocation));
            DataInitLocation += sizeof(uint);

            dataStruct.Ts = swap(BitConverter.ToUInt32(data, DataInitLocation));
            DataInitLocation += sizeof(uint);

            for (int ii = 0; ii < 3; ii++)
            {
                dataStruct.Spare[ii] = swap(BitConverter.ToUInt32(data, DataInitLocation));
                DataInitLocation += sizeof(uint);
            }
            // Status is written to the caller's variable as well as stored in dataStruct. The same
            // happens for the error code below.
            status = swap(BitConverter.ToUInt16(data, DataInitLocation)); // status
            dataStruct.Status = status;
            DataInitLocation += sizeof(ushort);

            error = swap(BitConverter.ToInt16(data, DataInitLocation));
            dataStruct.ErrorID = error;
            // sizeof(ushort) equals sizeof(short), so the offset lands at 464, as in the other
            // overload.
            DataInitLocation += sizeof(ushort);

            for (int ii = 0; ii < 948; ii++)
            {
                dataStruct.DummyArr[ii] = data[DataInitLocation + ii];

            }


            return true;
        }
    }

}
