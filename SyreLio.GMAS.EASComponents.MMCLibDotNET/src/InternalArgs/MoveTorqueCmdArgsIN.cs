/*
 * Holds a torque command's target, velocity and acceleration, its buffer mode and an execute flag,
 * and writes them into a fixed 40-byte frame for the mmc_lib interface. Values are kept in plain
 * fields rather than a marshalled struct, so the length is a constant. DataOut writes the header
 * with the inherited AxisReference and then the payload. ToLog prints the parameters.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary> A private class with args. See "MMCLib.h" for more info.</summary>
    internal class MoveTorqueCmdArgsIN: SwapInParam
    {
        private Double dbTargetTorque;
        private Double dbTorqueVelocity;
        private Double dbTorqueAcceleration;
        private MC_BUFFERED_MODE_ENUM eBufferMode;
        private byte ucExecute;   
        #region Public Properties
        public Double TargetTorque { get { return dbTargetTorque; } set { dbTargetTorque = value; } }
        public Double TorqueVelocity { get { return dbTorqueVelocity; } set { dbTorqueVelocity = value; } }
        public Double TorqueAcceleration { get { return dbTorqueAcceleration; } set { dbTorqueAcceleration = value; } }
        public MC_BUFFERED_MODE_ENUM BufferMode { get { return eBufferMode; } set {eBufferMode = value; } }
        public byte Execute { get { return ucExecute; } set { ucExecute = value; } }
        
        public override UInt16 CommandID { get { return 8435; } }
        /// <summary>
        /// Fixed size: header 8, three eight-byte values 24, a four-byte buffer mode and the
        /// execute byte make 37. Bytes 37 to 39 stay zero.
        /// </summary>
        public Int16 Length { get { return 40; } }
        #endregion Public Properties

        public MoveTorqueCmdArgsIN():base () { }

        public override byte[] DataOut()
        {
            //Transfer to mmc_lib interface.
            UInt16 cmdId = swap(CommandID);
            // The size field is 32, the frame without its header.
            Int16 cmdSize = swap((Int16)(Length - 8));
            UInt16 ar = swap(AxisReference);

            byte[] res = new byte[Length];
            BitConverter.GetBytes(cmdId).CopyTo(res, 0);
            BitConverter.GetBytes(cmdSize).CopyTo(res, 4);
            BitConverter.GetBytes(ar).CopyTo(res, 6);

            int ptrOffset = 8;
            // The code moves eight bytes for each swapped double, putting the three values at
            // offsets 8, 16 and 24.
            BitConverter.GetBytes(swap(TargetTorque)).CopyTo(res, ptrOffset); ptrOffset += 8;
            BitConverter.GetBytes(swap(TorqueVelocity)).CopyTo(res, ptrOffset); ptrOffset += 8;
            BitConverter.GetBytes(swap(TorqueAcceleration)).CopyTo(res, ptrOffset); ptrOffset += 8;
            // The buffer mode goes through int so the 32-bit swap overload applies. It takes
            // offset 32.
            int bufferedmode = (int)BufferMode;
            BitConverter.GetBytes(swap(bufferedmode)).CopyTo(res, ptrOffset); ptrOffset += 4;
            // Execute is written at 36.
            res[ptrOffset] = Execute;

            return res;
        }

        /// <summary>
        /// Adds the three torque values, the buffer mode and the execute flag to the base log text.
        /// </summary>
        public override string ToLog()
        {
            return base.ToLog() + " Parameters:" +
                String.Format(" TargetTorque={0};", TargetTorque) +
                String.Format(" TorqueVelocity={0};", TorqueVelocity) +
                String.Format(" TorqueAcceleration={0};", TorqueAcceleration) +
                String.Format(" BufferMode={0};", BufferMode) +
                String.Format(" Execute={0};", Execute);
        }
    }//MoveTorqueCmdArgsInput
}
