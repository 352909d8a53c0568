/*
 * Decodes the reply to a group target-position read: one position per coordinate, followed by
 * status and error ID. DataIn checks the size, then walks a running offset through the payload. It
 * reads each position with SwapIn and then the two 16-bit codes after them.
 */
using System;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.CommandsContainer;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Read target position of the group.
    /// </summary>
    internal class GroupReadTargetPositionArgsOUT : SwapOutParam
    {
        private struct InnerGroupReadTargetPosition
        {
            public double[] Position;
            public UInt16 Status;
            public Int16 ErrorID;
        }

        private InnerGroupReadTargetPosition _dataStruct;

        /// <summary>
        /// The size is computed on first use: 8 bytes per coordinate, 2 + 2 for the codes and 4
        /// more for alignment. With 16 coordinates, as the inline comments assume, that is 136.
        /// </summary>
        private static int _sizeof = 0;
        public override int Sizeof {
            get {
                if (0 == _sizeof)
                {
				_sizeof += sizeof(double) * NUM_COORDS;	// 128
			_sizeof += sizeof(UInt16);	// 2
			_sizeof += sizeof(Int16);	// 2
                _sizeof += sizeof(Int32);   // 4 - because of alignment
                return _sizeof;
                } else return _sizeof;
            }
        }

        /// <summary>
        /// This is the total reply length that DataIn requires.
        /// </summary>
        public int SizeofWithHeader {
            get => this.Sizeof + MMC_HEADER_LEN;
        }

        public double[] Position {
            get {
                return this._dataStruct.Position;
            }
            private set {
                this._dataStruct.Position = value;
            }
        }
        public override UInt16 Status {
            get {
                return this._dataStruct.Status;
            }
            protected set {
                this._dataStruct.Status = value;
            }
        }
        public override Int16 ErrorID {
            get {
                return this._dataStruct.ErrorID;
            }
            protected set {
                this._dataStruct.ErrorID = value;
            }
        }

        public GroupReadTargetPositionArgsOUT() {
            this._dataStruct = new InnerGroupReadTargetPosition();
            // DataIn writes NUM_COORDS entries into this 16-element array, so NUM_COORDS must not
            // exceed 16.
            this._dataStruct.Position = new double[16];
        }

        public override bool DataIn(int length, byte[] data) {
            int offset;

            if (length < MMC_HEADER_LEN) // error: message is too short
                return false;

            // Replies whose size field or total length differs from the expected size are
            // rejected, and no field changes.
            if (this.swap(BitConverter.ToUInt16(data, 2)) != this.Sizeof || length != this.SizeofWithHeader) // error: invalid sizeof
                return false;

            offset = MMC_HEADER_LEN;
            for (int i = 0; i < NUM_COORDS; i++)
            {
                double tmp;
                SwapIn(data, offset, out tmp);
                offset += sizeof(double);
                this.Position[i] = tmp;
            }

            // Status and error ID follow directly after the last position. The 4 padding bytes
            // counted in Sizeof are not read.
            this.Status = this.swap(BitConverter.ToUInt16(data, offset));
            offset += sizeof(UInt16);
            
            this.ErrorID = this.swap(BitConverter.ToInt16(data, offset));

            return true;
        }
    }
}
