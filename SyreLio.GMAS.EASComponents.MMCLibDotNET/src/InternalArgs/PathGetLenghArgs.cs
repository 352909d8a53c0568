/*
 * Serializes a path-length request and decodes its reply. PathGetLenghArgsIn writes a 56-byte
 * message: the 8-byte header, three 32-bit values passed through swap, then an execute flag
 * followed by reserved bytes left zero. PathGetLenghArgsOut expects a 1408-byte reply: the header
 * plus 170 doubles, a returned-value count, status, error ID and 32 spare bytes, read in that
 * order from offset 8. Both classes cache their computed sizes in static fields shared by all
 * instances.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class PathGetLenghArgsIn : SwapInParam
    {
        private UInt32 _memHandle;
        private UInt32 _startSegment;
        private UInt32 _segmentsNumber;
        private Byte _execute;
        /// <summary>
        /// Never written by DataOut; its 35 bytes together with Execute make up the 36 reserved
        /// bytes counted in LengthWithoutHead, and they go out as zero.
        /// </summary>
        private Byte [] _spare;

        private const int MaxSpareLength = 35;
        /// <summary>
        /// Cached payload size shared by all instances; zero means not yet computed.
        /// </summary>
        private static Int16 _sizeof;

        public UInt32 MemHandle
        {
            get { return _memHandle; }
            set { _memHandle = value; }
        }

        public UInt32 StartSegment
        {
            get { return _startSegment; }
            set { _startSegment = value; }
        }

        public UInt32 SegmentsNumber
        {
            get { return _segmentsNumber; }
            set { _segmentsNumber = value; }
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
            get
            {
                return 8459;
            }
        }

        public Int16 Length
        {
            get
            {
                return (Int16)(8 + LengthWithoutHead);
            }
        }

        public Int16 LengthWithoutHead
        {
            get
            {
                // 12 bytes for the three 32-bit values plus 36 for Execute and the reserved bytes
                // gives 48; Length adds the header for 56.
                if (_sizeof == 0)
                {
                    _sizeof = 12; //Memory Handle, Start Segment, Segments Number
                    _sizeof += 36; //Execute and Spare (unused)
                }
                return _sizeof;
            }
        }
                
        public PathGetLenghArgsIn()
        {
            Spare = new Byte[MaxSpareLength];
        }

        /// <summary>
        /// Chains to the parameterless constructor so Spare is allocated before the values are
        /// assigned.
        /// </summary>
        public PathGetLenghArgsIn(UInt32 memHandle, UInt32 startSegment, UInt32 segmentsNumber, Byte execute)
            : this()
        {
            MemHandle = memHandle;
            StartSegment = startSegment;
            SegmentsNumber = segmentsNumber;
            Execute = execute;

        }

        public override byte[] DataOut()
        {
            UInt16 CommandID = (UInt16)swap(this.CommandID);
            // The header carries the 48-byte payload size, not the full 56.
            Int16 LengthWithoutHead = (Int16)swap(this.LengthWithoutHead);
            UInt16 AxisReference = swap(this.AxisReference);
            UInt32 mem_handle = swap(MemHandle);
            UInt32 start_point = swap(StartSegment);
            UInt32 segments_number = swap(SegmentsNumber);
            Byte[] ret = new Byte[(Int32)Length];
            int readAddr = 0;
            BitConverter.GetBytes(CommandID).CopyTo(ret, readAddr);
            // The header fields are placed at absolute offsets, so bytes 2–3 stay zero; after
            // that, each payload field advances the offset by 4.
            readAddr = 4;
            BitConverter.GetBytes(LengthWithoutHead).CopyTo(ret, readAddr);
            readAddr = 6;
            BitConverter.GetBytes(AxisReference).CopyTo(ret, readAddr);
            readAddr = 8;
            BitConverter.GetBytes(mem_handle).CopyTo(ret, readAddr);
            readAddr += 4;
            BitConverter.GetBytes(start_point).CopyTo(ret, readAddr);
            readAddr += 4;
            BitConverter.GetBytes(segments_number).CopyTo(ret, readAddr);
            readAddr += 4;
            // Execute lands at byte 20; bytes 21–55 remain zero from the array allocation.
            ret[readAddr] = Execute;

            return ret;
        }
    }

    public class PathGetLenghArgsOut : SwapOutParam
    {
        private Double[] _lengths;
        private UInt32 _retValsNumber;
        private UInt16 _status;
        private Int16 _error;
        private Byte[] _spare;

        private const int MaxSpareLength = 32;
        /// <summary>
        /// Cached reply payload size shared by all instances; zero means not yet computed.
        /// </summary>
        private static Int32 _sizeof;

        public Double[] Lengths
        {
            get { return _lengths; }
            protected set { _lengths = value; }
        }

        public UInt32 RetValsNumber
        {
            get { return _retValsNumber; }
            protected set { _retValsNumber = value; }
        }

        public override UInt16 Status
        {
            get { return _status; }
            protected set { _status = value; }
        }

        public override Int16 ErrorID
        {
            get { return _error; }
            protected set { _error = value; }
        }

        public Byte[] Spare
        {
            get { return _spare; }
            set { _spare = value; }
        }

        public override Int32 Sizeof
        {
            get
            {
                if (_sizeof == 0)
                {
                    // 170 doubles of 8 bytes is 1360; adding 4 + 2 + 2 + 32 gives 1400 payload
                    // bytes, so DataIn accepts only a 1408-byte reply.
                    _sizeof = 170 * (sizeof(Double)); //Lengths
                    _sizeof += 4; //Red Vals Number

                    _sizeof += 2;//Status
                    _sizeof += 2;//ErrorId
                    _sizeof += 32; //Spare
                }
                return _sizeof;
            }
        }

        public PathGetLenghArgsOut()
        {
            // This count must stay 170 to match Sizeof, since DataIn reads Lengths.Length doubles.
            Lengths = new Double[170];
            Spare = new Byte[MaxSpareLength];
        }

        public override bool DataIn(Int32 length, Byte[] data)
        {
            if (length < 8)
                return false;
            // Bytes 2–3 must hold 1400 and the total length must be 1408; otherwise nothing is
            // decoded and false is returned.
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != (Int32)(Sizeof + 8))
                return false;
            // Int16 is wide enough here because the highest offset reached is 1408.
            Int16 readAddr = 8;
            for (int i = 0; i < Lengths.Length; i++)
            {
                // All 170 slots are overwritten on every call; the loop does not stop at
                // RetValsNumber, which is read separately afterwards.
                Lengths[i] = swap(BitConverter.ToDouble(data, readAddr));
                readAddr += 8;
            }

            RetValsNumber = swap(BitConverter.ToUInt32(data, readAddr));
            readAddr += 4;
            Status = (UInt16)swap(BitConverter.ToUInt16(data, readAddr));
            readAddr += 2;
            ErrorID = (Int16)swap(BitConverter.ToInt16(data, readAddr));
            readAddr += 2;
            // The spare bytes are copied as they arrive, without swap.
            for (int i = 0; i < Spare.Length; i++)
            {
                Spare[i] = data[readAddr];
                readAddr++;
            }
            return true;
        }

        /// <summary>
        /// Delegates to the two-argument overload and only then copies status and error ID out, so
        /// the ref arguments keep their values on failure.
        /// </summary>
        public override bool DataIn(Int32 length, Byte[] data, ref Int16 error, ref UInt16 status)
        {
            if (!DataIn(length, data))
                return false;
            error = ErrorID;
            status = Status;
            return true;
        }
    }
}
