// File:    SetEventMask_args.cs
// Created: Wednesday, May 13, 2015 6:10:19 AM
// Purpose: Definition of Class SetEventMask_args

using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs {
    /// <summary>
    /// The MMC Set Event Mask command definition
    /// </summary>
    internal class SetEventMaskArgsIn : SwapInParam {
        public override UInt16 CommandID { get { return (UInt16)BasicCommandsID.MMC_SETEVENTMASK; } }
        /// <summary>
        /// 8 header bytes plus the 4-byte mask gives 12.
        /// </summary>
        public Int16 Length { get { return (Int16)(8 + this.LengthWithoutHead); } }
        public Int16 LengthWithoutHead { get {
                if (_sizeof == 0) _sizeof = sizeof(Int32);
                return _sizeof;
            }
        }
        /// <summary>
        /// Static cache shared by all instances; zero means not yet computed.
        /// </summary>
        static Int16 _sizeof = 0;

        public SetEventMaskArgsIn(Int32 mask) {
            EventMask = mask;
        }

        Int32 _eventMask;
        public Int32 EventMask {
            get { return _eventMask; }
            set { _eventMask = value; }
        }

        /// <summary>
        /// The header carries only the command id at offset 0 and payload length 4 at offset 4, so
        /// offsets 2–3 and 6–7 stay zero. The mask passes through swap and fills offsets 8–11.
        /// </summary>
        public override byte[] DataOut() {
            UInt16 command_id = swap(this.CommandID);
            Int16 length = swap(this.LengthWithoutHead);
            Int32 data_mask = swap(EventMask);

            byte[] cmd = new byte[this.Length];
            int index = 0;
            BitConverter.GetBytes(command_id).CopyTo(cmd, index); index = 4;
            BitConverter.GetBytes(length).CopyTo(cmd, index);  index = 8;
            BitConverter.GetBytes(data_mask).CopyTo(cmd, index);
            
            return cmd; 
        }

        #region IArgsLog
        /// <summary>
        /// Extends the base log text with the mask value, so a mask of 5 adds " Parameters:
        /// EventMask=5;".
        /// </summary>
        public override String ToLog()
        {
            return base.ToLog() + " Parameters:" + String.Format(" EventMask={0};" , this.EventMask);
        }   
        #endregion
    }
}
