/*
 * Builds the profile-conditioning command from up to two frequency, damping and impulse entries.
 * The constructor allocates fixed two-slot arrays through InitArgs and copies the caller's values
 * into them. DataOut then writes the header and the fields in a fixed order, byte-swapping the
 * doubles with the inherited swap. The payload size is computed once into a static shared by all
 * instances, so every command has the same length whatever FreqNum is.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class SetProfileConditioningArgsIN : SwapInParam
    {
        #region members
        public const int MaxFreqNum = 2;
        #endregion

        /// <summary>
        /// Zero means not yet computed; after the first read it holds 72 for every instance.
        /// </summary>
        private static short _sizeOf = 0;

        #region Properties
        public double[] Freq { get; set; }
        public double[] Damp { get; set; }
        public byte[] Impls { get; set; }
        public byte FreqNum { get; set; }
        public byte Enable { get; set; }
        public byte Index { get; set; }
        #endregion

        #region Communicaiton ID
        public override ushort CommandID
        {
            get { return (ushort)TMC_EASIOD.MC_CMD_EASOD_SET_PROFILE_CONDITIONING; }
        }
        #endregion

        #region Command size
        public short Length
        {
            get { return (short)(CommonArgsOut.COMMON_DATA_SIZE + this.LengthWithoutHeader); }
        }

        public short LengthWithoutHeader
        {
            get
            {
                if (_sizeOf == 0)
                {
                    // 68 fixed bytes plus four single-byte fields gives 72; Length adds the common
                    // header size to this.
                    _sizeOf = 68;
			        _sizeOf += 4 * sizeof(byte);     // byte FreqNum, Enable, index, padding
                }

                return (_sizeOf);
            }
            }
        #endregion

        public SetProfileConditioningArgsIN(double[] freq, double[] damp, byte[] impls, 
                                            byte freqNum, byte enable, byte index) : base() {

            InitArgs();

            Enable = enable;
            Index = index;
            FreqNum = freqNum;

            // Copies min(MaxFreqNum, freqNum) entries, so freqNum 5 copies two and freqNum 0
            // leaves every slot zero. The source arrays must hold that many items or indexing
            // throws. FreqNum keeps the value passed.
            for (int i = 0; i < MaxFreqNum && i < freqNum; i++)
            {
                Freq[i] = freq[i];
                Damp[i] = damp[i];
                Impls[i] = impls[i];
            }
        }

        private void InitArgs()
        {
            Freq = new double[MaxFreqNum];
            Damp = new double[MaxFreqNum];
            Impls = new byte[MaxFreqNum];
        }

        public override byte[] DataOut()
        {
            // The new array is zero-filled, and the fields below fill 16+16+1+2+1+1 = 37 bytes
            // from the primary offset, so bytes after them stay zero.
            byte[] arguments = new byte[(int)Length];

            //fill header
            PutHeader(arguments, LengthWithoutHeader);

            #region fill buffer
            int index = CommonArgsOut.PRIMARY_STRUCT_OFFSET;

            #region Freq
            // Both slots are always written, unused ones as zero, so the layout never depends on
            // FreqNum.
            for (int i = 0; i < MaxFreqNum; i++)
            {
                BitConverter.GetBytes(swap(Freq[i])).CopyTo(arguments, index);
                index += 8;
            }
            #endregion

            #region Damp
            for (int i = 0; i < MaxFreqNum; i++)
            {
                BitConverter.GetBytes(swap(Damp[i])).CopyTo(arguments, index);
                index += 8;
            }
            #endregion

            #region FreqNum
            arguments[index] = FreqNum;
            ++index;
            #endregion

            #region Impls
            for (int i = 0; i < MaxFreqNum; i++)
			    {
			        arguments[index] = Impls[i];
                    ++index;  
			    }
            #endregion

            #region Enable
            arguments[index] = Enable;
            ++index;
            #endregion
            
            #region Index
            arguments[index] = Index;
            ++index;
            #endregion
            #endregion
            
            return (arguments);
        }
    }
}
