/*
 * Builds the EVC_REGISTER_ERROR_POLICY request: a fixed table of 20 policy entries followed by a
 * node reference and an entry count. The constructors always allocate 20 default NcPolicyEntry
 * objects and the spare buffer, then copy in up to Number of the caller's entries. DataOut
 * serializes all 20 slots, so unfilled slots go out as default entries. The payload size comes
 * from LengthWithoutHead, which is computed once and cached in a static field.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Arguments for registering the error policy table
    /// </summary>
    public class RegisterErrorPolicyArgsIn : SwapInParam 
    {
        #region Constants
        /// <summary>
        /// Length of the spare bytes
        /// </summary>
        public const int MaxSpareLength = 65;
        #endregion

        #region Private fields
        NcPolicyEntry [] _policies;
        UInt16 _nodeRef;
        byte _number;
        byte [] _spare;

        /// <summary>
        /// Static cache for LengthWithoutHead, shared by all instances; 0 means it has not been
        /// computed yet.
        /// </summary>
        private static Int16 _sizeof = 0;
        #endregion

        #region Public Properties
        public NcPolicyEntry[] Policies
        {
            get { return _policies; }
            set { _policies = value; }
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
        public byte[] Spare
        {
            get { return _spare; }
            set { _spare = value; }
        }
        #endregion
        #region InArgs override
        public override UInt16 CommandID
        {
            get { return ((UInt16)certainIDs.EVC_REGISTER_ERROR_POLICY); }
        }
        public Int16 Length
        {
            get { return ((short)(ConstSizeForHeadersAndPaddings + LengthWithoutHead)); }
        }
        #endregion

        #region Static
        public Int16 LengthWithoutHead
        {
            get 
            {
                if (_sizeof == 0)
                {
                    // DataOut writes each entry as 8 bytes, so NodeRef starts at payload offset 20
                    // × 8 = 160 and Number sits at 162. Everything after Number stays zero.
                    _sizeof = (Int16) (NcPolicyEntry.Lengs * 20);
                    _sizeof += 2;   //nodeRef
                    _sizeof++;      //number
                    _sizeof += MaxSpareLength;
                }
                return _sizeof;
            }
        }
        #endregion

        #region Constructors
        public RegisterErrorPolicyArgsIn()
        {
            Spare = new byte[MaxSpareLength];
            Policies = new NcPolicyEntry[20];
            for (int i = 0; i<20; i++)
            {
                Policies[i] = new NcPolicyEntry();
            }
        }
        public RegisterErrorPolicyArgsIn(NcPolicyEntry [] policies , byte number , UInt16 nodeRef)
            : this()
        {
            if (policies != null)
            {
                // Copies min(20, number) entries, so policies must hold at least that many. Slots
                // beyond that keep their defaults, and a null array keeps all 20 defaults.
                for (int i = 0; (i < 20) && (i < number); i++)
                {
                    Policies[i] = (NcPolicyEntry) policies[i].Clone();
                }
            }
            // Number is stored as given even when it is above 20, although at most 20 entries are
            // copied and sent.
            Number = number;
            NodeRef = nodeRef;
        }
        public RegisterErrorPolicyArgsIn(NcPolicyEntry [] policies , byte number)
            : this(policies, number, 0)
        { }
        #endregion

        #region InArgs Overrides

        /// <summary>
        /// Compile arguments into byte array to send out to server
        /// </summary>
        /// <returns></returns>
        public override byte[] DataOut()
        {
            byte [] data = new byte[this.Length];
            int ptr = 0;
            // The header holds the swapped command ID at byte 0 and the payload length at byte 4.
            // Bytes 6-7, which other requests use for the axis reference, are left zero.
            BitConverter.GetBytes(swap(CommandID)).CopyTo(data, ptr); ptr += 4;
            BitConverter.GetBytes(swap(LengthWithoutHead)).CopyTo(data, ptr);
            
            // start copy from here
            ptr = ConstSizeForHeadersAndPaddings; //8

            for (int i=0; i<20; i ++)
            {
                // ErrType is widened to 32 bits and swapped. Policy, Threshold and the two spare
                // bytes follow as single bytes, making 8 bytes per entry.
                BitConverter.GetBytes(swap( (UInt32) Policies[i].ErrType)).CopyTo(data, ptr);
                ptr += 4;
                data[ptr] = Policies[i].Policy;
                ptr ++;
                data[ptr] = Policies[i].Threshold;
                ptr ++;
                data[ptr] = Policies[i].Spare1;
                ptr ++;
                data[ptr] = Policies[i].Spare2;
                ptr ++;
            }
            // NodeRef and Number follow the 20th entry. The remaining MaxSpareLength bytes are not
            // written and stay zero.
            BitConverter.GetBytes(swap(NodeRef)).CopyTo(data, ptr);
            ptr += 2;
            data[ptr] = Number;
            
            return data;			

        }
        #endregion
    }
}
