/*
 * Builds the start-recording frames. There is an enhanced variant with command 0x111F, a basic one
 * with 0x1035, and a subclass that reuses the basic layout under 0x1109. Callers set the scalar
 * indices and copy the variable and parameter lists into fixed-size arrays through write-only
 * properties. DataOut then serializes the header, the scalars and every array element through swap
 * at consecutive 4-byte offsets. None of these frames writes the header axis-reference bytes.
 */
using System;
using System.Collections.Generic;
using System.Text;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class BeginEnhancedRecordingArgsIN : SwapInParam
    {
        UInt32 uiRg;
        UInt32 uiRl;
        /// <summary>
        /// Fixed at 96 entries. All 96 are sent, whatever value Nrv holds.
        /// </summary>
        UInt32[] uiRv;
        UInt32[] uiRp;
        UInt32 uiNrv;
        /// <summary>
        /// No property reaches this array, so its 16 entries go out as zeros.
        /// </summary>
        UInt32[] uiSpare;

        public UInt32 RG
        {
            get { return uiRg; }
            set { uiRg = value; }
        }

        public UInt32 RL
        {
            get { return uiRl; }
            set { uiRl = value; }
        }

        public UInt32[] RV
        {
            // Write-only and copying. A shorter array leaves the remaining entries as they were,
            // and an array longer than the fixed size makes CopyTo throw.
            set { value.CopyTo(uiRv, 0); }
        }

        public UInt32[] RP
        {
            set { value.CopyTo(uiRp, 0); }
        }

        public UInt32 Nrv
        {
            get { return uiNrv; }
            set { uiNrv = value; }
        }

        public override UInt16 CommandID
        {
            get { return 0x111F; }
        }

        public Int16 Length
        {
            // 8 header + 4 RG + 4 RL + 96 × 4 RV = 400. Then + 10 × 4 RP = 440, + 4 Nrv = 444, and
            // + 16 × 4 spare = 508, which matches the final index exactly.
            get { return 508; }
        }

        public BeginEnhancedRecordingArgsIN() : base()
        {
            uiRv = new UInt32[96];
            uiRp = new UInt32[10];
            uiSpare = new UInt32[16];
        }

        public override Byte[] DataOut()
        {
            UInt16 command = this.swap(this.CommandID);
            Int16 license = this.swap((Int16)(this.Length - 8));

            UInt32 rg = this.swap(RG);
            UInt32 rl = this.swap(RL);
            // Swapped up front, but written only after the RV and RP arrays, not beside RG and RL.
            UInt32 nrv = this.swap(Nrv); 

            Byte[] outBuffer = new Byte[this.Length];
            BitConverter.GetBytes(command).CopyTo(outBuffer, 0);
            BitConverter.GetBytes(license).CopyTo(outBuffer, 4);

            Int32 index = 8;
            BitConverter.GetBytes(rg).CopyTo(outBuffer, index);
            index += 4;

            BitConverter.GetBytes(rl).CopyTo(outBuffer, index);
            index += 4;

            for (int i = 0; i < 96; i++)
            {
                BitConverter.GetBytes(this.swap(uiRv[i])).CopyTo(outBuffer, index);
                index += 4;
            }

            for (int i = 0; i < 10; i++)
            {
                BitConverter.GetBytes(this.swap(uiRp[i])).CopyTo(outBuffer, index);
                index += 4;
            }

            BitConverter.GetBytes(nrv).CopyTo(outBuffer, index);
            index += 4;

            // The spare block fills the frame to its end, and the loop bound follows the array
            // length set in the constructor.
            for (int i = 0; i < uiSpare.Length; i++)
            {
                BitConverter.GetBytes(this.swap(uiSpare[i])).CopyTo(outBuffer, index);
                index += 4;
            }

            return outBuffer;
        }
    }

    /// <summary>
    /// Basic layout: RG, RL and RC, then 32 RV words and 8 RP words, with no Nrv or spare block.
    /// </summary>
    internal class BeginRecordingArgsIN : SwapInParam
    {
        UInt32 uiRg;
        UInt32 uiRl;
        UInt32 uiRc;
        UInt32[] uiRv;
        UInt32[] uiRp;

        public UInt32 RG
        {
            get { return uiRg; }
            set { uiRg = value; }
        }

        public UInt32 RL
        {
            get { return uiRl; }
            set { uiRl = value; }
        }

        public UInt32 RC
        {
            get { return uiRc; }
            set { uiRc = value; }
        }

        /// <summary>
        /// Same copying rule as the enhanced variant, with 32 entries here and 8 for RP.
        /// </summary>
        public UInt32[] RV
        {
            set { value.CopyTo(uiRv, 0); }
        }

        public UInt32[] RP
        {
            set { value.CopyTo(uiRp, 0); }
        }

        public override UInt16 CommandID
        {
            get { return 0x1035; }
        }

        public Int16 Length
        {
            // 8 + 3 × 4 + 32 × 4 + 8 × 4 = 180, so the buffer is filled to its end.
            get { return 180; }
        }

        public BeginRecordingArgsIN()
            : base()
        {
            uiRv = new UInt32[32];
            uiRp = new UInt32[8];
        }

        public override Byte[] DataOut()
        {
            UInt16 command = this.swap(this.CommandID);
            Int16 license = this.swap((Int16)(this.Length - 8));
            
            UInt32 rg = this.swap(RG);
            UInt32 rl = this.swap(RL);
            UInt32 rc = this.swap(RC);
         
            Byte[] outBuffer = new Byte[this.Length];
            BitConverter.GetBytes(command).CopyTo(outBuffer, 0);
            BitConverter.GetBytes(license).CopyTo(outBuffer, 4);

            Int32 index = 8;
            BitConverter.GetBytes(rg).CopyTo(outBuffer, index);
            index += 4;

            BitConverter.GetBytes(rl).CopyTo(outBuffer, index);
            index += 4;

            BitConverter.GetBytes(rc).CopyTo(outBuffer, index);
            index += 4;

            for (int i = 0; i < 32; i++)
            {
                BitConverter.GetBytes(this.swap(uiRv[i])).CopyTo(outBuffer, index);
                index += 4;
            }

            for (int i = 0; i < 8; i++)
            {
                BitConverter.GetBytes(this.swap(uiRp[i])).CopyTo(outBuffer, index);
                index += 4;
            }

            return outBuffer;
        }
    }

    /// <summary>
    /// Inherits the whole layout. DataOut reads the virtual CommandID, so overriding that property
    /// alone puts 0x1109 into the frame.
    /// </summary>
    internal class BeginRecordingExArgsIN : BeginRecordingArgsIN
    {
        public override UInt16 CommandID
        {
            get { return 0x1109; }
        }
    }

}
