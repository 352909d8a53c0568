/*
 * Builds the GetErrorPolicy request (command 4358): a table of 20 error types, a node reference, a
 * count and a spare byte after the 8-byte header. The constructors prepare the table and DataOut
 * serializes it in a fixed order. ErrorTypes must therefore hold at least 20 entries when DataOut
 * runs.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    //<summary>
	/// Defines the input for the function GetErrorPolicy.<br>
	/// Checked : Ok.
	/// </summary>
    public class GetErrorPolicyArgsIn : SwapInParam
    {
        #region InternalArgs Members
        private MC_ERROR_TYPE[] _errorTypes;
        private UInt16 _nodeRef;
        private byte _number;
        private byte _spare;
        private static Int16 _sizeof = 0;

        public MC_ERROR_TYPE[] ErrorTypes
        {
            get { return _errorTypes; }
            set { _errorTypes = value; }
        }
        public UInt16 NodeRef
        {
            get { return _nodeRef; }
            set { _nodeRef = value; }
        }
        public byte Number
        {
            get { return _number; }
            set { _number = value; }
        }
        public byte Spare
        {
            get { return _spare; }
            set { _spare = value; }
        }
        #endregion

        #region SwapInParam Members
        public override UInt16 CommandID
        {
            get
            {
                return 4358;
            }
        }
        public Int16 Length
        {
            get { return (Int16)(8 + LengthWithoutHead); }
        }
        public Int16 LengthWithoutHead
        {
            get
            {
                if (_sizeof == 0)
                {
                    // 80 is 20 error types at 4 bytes each; the body totals 80 + 2 + 2 = 84, so
                    // Length is 92.
                    _sizeof = 80;                   //_errorTypes[20]
                    _sizeof += sizeof(UInt16);       // nodeRef
                    _sizeof += 2;                   // number + spare
                }
                return _sizeof;
            }
        }
        #endregion

        #region SwapInParam Members
        public GetErrorPolicyArgsIn()
            : base()
        {
            // Every slot starts as eNODE_ERROR_ECAT_PHY_ERROR, so slots beyond the supplied count
            // still go out with that value.
            ErrorTypes = new MC_ERROR_TYPE[20];
            for (int i = 0; i < 20; i++)
                ErrorTypes[i] = MC_ERROR_TYPE.eNODE_ERROR_ECAT_PHY_ERROR;
        }

        public GetErrorPolicyArgsIn(MC_ERROR_TYPE[] errorTypes, byte number, UInt16 nodeRef) : this()
        {
            // Copies the first min(number, 20) entries, and errorTypes must have at least that
            // many or the copy throws. Number itself is stored as given, even above 20. A null
            // array leaves all defaults in place.
            if (errorTypes != null)
                for (int i = 0; i < 20 && i < number; i++)
                    ErrorTypes[i] = errorTypes[i];
            Number = number;
            NodeRef = nodeRef;
        }

        public GetErrorPolicyArgsIn(MC_ERROR_TYPE[] errorTypes, byte number) : this(errorTypes, number, 0) { }
        public override byte[] DataOut()
        {
            //total bytes sent
            byte[] bytes = new byte[Length];
            int running_index = 0;

            //command
            BitConverter.GetBytes(swap(CommandID)).CopyTo(bytes, running_index);
            running_index += 4;

            //length
            BitConverter.GetBytes(swap(LengthWithoutHead)).CopyTo(bytes, running_index);
            // Jumps to the body at offset 8; nothing is written at 2-3 or 6-7, so no axis
            // reference goes out.
            running_index = 8;

            for (int i = 0; i < 20; i++)
            {
                // Each enum value is widened to UInt32 and swapped, filling offsets 8 to 87.
                BitConverter.GetBytes(swap((UInt32)ErrorTypes[i])).CopyTo(bytes, running_index);
                running_index += 4;
            }

            // NodeRef takes 88-89, Number 90 and Spare 91, the last of the 92 bytes.
            BitConverter.GetBytes(swap(NodeRef)).CopyTo(bytes, running_index);
            running_index += 2;

            bytes[running_index] = Number;
            running_index++;
            bytes[running_index] = Spare;

            return bytes;  // return data.
        }
        #endregion
    }
}
