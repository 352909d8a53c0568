using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// This class repreasnts the arguments of the MC_CMD_EASOD_SET_OVERRIDE command, which is internally sent by the TMC_EAS library 
    /// when the MC_SetOverride command is called
    /// </summary>
    /// 
    /// <example>
    /// <code>
    /// // Create an object argument
    /// SetOverrideArgsIN oVerArgs;
    /// //create array of factors
    /// float ovrFactorArray = new float[1];
    /// //set ChannelOvr[0] of the array ovrFactorArray
    /// ovrFactorArray[0] = 1.0f;
    /// 
    /// // byte array to inval to the MMCLU.TMC_ISR function
    /// byte[] arguments;
    /// 
    /// // create ovrFactorArray
    /// float[] ovrFactorArray = new float[1];                    
    /// // // set ChannelOvr to fisrt place of array
    /// ovrFactorArray[0] = ChannelOvr;
    /// // Set velocity argument of MC_CMD_EASOD_SET_OVERRIDE command
    /// oVerArgs.VelFactor = ovrFactorArray[0];
    /// // Set acceleration argument of MC_CMD_EASOD_SET_OVERRIDE command
    /// oVerArgs.AccFactor = CoordOvr;
    /// // Set jerk argument of MC_CMD_EASOD_SET_OVERRIDE command 
    /// oVerArgs.JerkFactor = (float)(CoordAccFactor * CoordAccFactor);
    /// // Set UpdateVelFactorIdx argument of MC_CMD_EASOD_SET_OVERRIDE command
    /// oVerArgs.UpdateVelFactorIdx = usAxisIndex; 
    /// //The execute member must be set seperatly at the end of the command function. 
    /// //This is because of MMC concept that all the MC functions excet the MC_Power have to ba aplyied together, and the execute memeber is apllyied at the very end.
    /// oVerArgs.Execute = (byte)MC_BOOL_ENUM.MC_TRUE;
    /// //pass the argument to the MMCLU. 
    /// arguments = oVerArgs.DataOut();
    /// int result = LSL.TMC_ISR(ref tv, 15, arguments);
    /// </code>
    /// </example>
    public class SetOverrideArgsIN : SwapInParam
    {
        /// <summary>
        /// Structure of parameters to be sent with SetOverride method to the DSPL api
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)] 
        private struct SetOverrideArgs
        {
            /// <summary>
            /// velocity of command
            /// </summary>
            public float VelFactor;

            /// <summary>
            /// acceleration
            /// </summary>
            public float AccFactor;

            /// <summary>
            /// jerk
            /// </summary>
            public float JerkFactor;

            /// <summary>
            /// index of the updated velocity factor
            /// </summary>
            public ushort UpdateVelFactorIdx;
            
            /// <summary>
            /// commands are enable
            /// </summary>
            public byte Enable; 
        }

        /// <summary>
        /// Main data structure (SetOverrideArgs)
        /// </summary>
        private SetOverrideArgs dataStruct;

        #region IGenericInternal Members

        /// <summary>
        /// Returns the id of the command (MC_CMD_EASOD_SET_OVERRIDE)
        /// </summary>
        /// 
        /// <example>
        /// <code>
        /// SetOverrideArgsIN outArguement = new SetOverrideArgsIN();
        /// outArguement.CommandID;
        /// </code>
        /// </example>
        public override ushort CommandID
        {
            get { return (ushort)TMC_EASIOD.MC_CMD_EASOD_SET_OVERRIDE; }
        }

        /// <summary>
        /// Returns the total size of the command in bytes, including the header
        /// </summary>
        public short Length
        {
            // Marshal.SizeOf with Pack = 2 gives 4 + 4 + 4 + 2 + 1 = 15, padded up to 16 bytes.
            // DataOut writes 15 of them, so the last byte stays zero.
            get { return (short)(Marshal.SizeOf(dataStruct) + CommonArgsOut.COMMON_DATA_SIZE); }
        }

        #endregion
        /// <summary>
        /// Sets the velocity argument.
        /// </summary>
        public float VelFactor
        {
            get
            {
                return dataStruct.VelFactor;
            }
            set
            {
                dataStruct.VelFactor = value;
            }
        }
        /// <summary>
        /// Sets the acceleration argument.
        /// </summary>
        public float AccFactor
        {
            get
            {
                return dataStruct.AccFactor;
            }
            set
            {
                dataStruct.AccFactor = value;
            }
        }
        /// <summary>
        /// Sets the jerk argument.
        /// </summary>
        public float JerkFactor
        {
            get
            {
                return dataStruct.JerkFactor;
            }
            set
            {
                dataStruct.JerkFactor = value;
            }
        }
        /// <summary>
        /// Sets the index of the updated velocity factor
        /// </summary>
        public ushort UpdateVelFactorIdx
        {
            get
            {
                return dataStruct.UpdateVelFactorIdx;
            }
            set
            {
                dataStruct.UpdateVelFactorIdx = value;
            }
        }
        /// <summary>
        /// Sets the enable/disable option
        /// </summary>
        public byte Enable
        {
            get
            {
                return dataStruct.Enable;
            }
            set
            {
                dataStruct.Enable = value;
            }
        }

        /// <summary>
        /// Create an instance of the SetOvverideArgsIN class
        /// </summary>
        /// 
        /// <example>
        /// <code>
        /// SetOverrideArgsIN outArguement = new SetOverrideArgsIN();
        /// </code>
        /// </example>
        public SetOverrideArgsIN()
            : base()
        {
            dataStruct = new SetOverrideArgs();       
        }

        /// <summary>
        /// Build the command array that should be sent to the MMCLU.TMC_ISR function
        /// </summary>
        /// <returns>A byte array that should be passes to the MMCLU.TMC_ISR function</returns>
        /// 
        /// <example>
        /// <code>
        /// // Create an object argument
        ///  SetOverrideArgsIN oVerArgs;                  
        ///  //Set velocity argument of MC_CMD_EASOD_SET_OVERRIDE command                                     
        ///  oVerArgs.VelFactor = 1.0f;
        ///  // Set acceleration argument of MC_CMD_EASOD_SET_OVERRIDE command                               
        ///  oVerArgs.AccFactor = 1.0f;
        ///  // Set jerk argument of MC_CMD_EASOD_SET_OVERRIDE command     
        ///  oVerArgs.JerkFactor = 0.0f;
        ///  // Set UpdateVelFactorIdx argument of MC_CMD_EASOD_SET_OVERRIDE command   
        ///  oVerArgs.UpdateVelFactorIdx = 0; 
        ///  //The execute member must be set seperatly at the end of the command function. 
        ///  //This is because of MMC concept that all the MC functions excet the MC_Power have to ba aplyied together, and the execute memeber is apllyied at the very end.                          
        ///  oVerArgs.Execute = (byte)MC_BOOL_ENUM.MC_TRUE;   
        ///  //pass the argument to the MMCLU. 
        ///  arguments = oVerArgs.DataOut();
        ///  int result = LSL.TMC_ISR(ref tv, 15, arguments);
        /// </code>
        /// </example>
        public override byte[] DataOut()
        {
            //common
            ushort cmdID = swap(CommandID);
            // The length field holds the body size only, with the header left out.
            short length = swap((short)(this.Length - CommonArgsOut.COMMON_DATA_SIZE));
            ushort axisRef = swap(this.AxisReference);

            //specific
            uint velFactor;
            // Each float goes through swap into a uint holding its bits in the swapped order. Only
            // this raw form is written, so the float is never reinterpreted after swapping.
            swap(VelFactor, out velFactor);
            uint accFactor;
            swap(AccFactor, out accFactor);
            uint jerkFactor;
            swap(JerkFactor, out jerkFactor);
            ushort updateVelFactorIdx = swap(UpdateVelFactorIdx);

            byte[] arguments = new byte[(int)this.Length];

            System.BitConverter.GetBytes(cmdID).CopyTo(arguments, CommonArgsOut.CMD_ID_OFFSET);               // update CommandID
            System.BitConverter.GetBytes(length).CopyTo(arguments, CommonArgsOut.LENGTH_OFFSET);              // update the length
            System.BitConverter.GetBytes(axisRef).CopyTo(arguments, CommonArgsOut.AXIS_REF_OFFSET);           // update the Axisreference

            System.BitConverter.GetBytes(velFactor).CopyTo(arguments, CommonArgsOut.PRIMARY_STRUCT_OFFSET);                               // velFactor
            System.BitConverter.GetBytes(accFactor).CopyTo(arguments, CommonArgsOut.PRIMARY_STRUCT_OFFSET + sizeof(float));               // accFactor
            System.BitConverter.GetBytes(jerkFactor).CopyTo(arguments, CommonArgsOut.PRIMARY_STRUCT_OFFSET + (2 * sizeof(float)));          // jerkFactor
            // The offsets copy the struct layout by hand: three 4-byte floats at offsets 0, 4 and
            // 8, the index at 12, and the enable byte at 14.
            System.BitConverter.GetBytes(updateVelFactorIdx).CopyTo(arguments, CommonArgsOut.PRIMARY_STRUCT_OFFSET + (3 * sizeof(float)));  // updateVelFactorIdx

            // Add enable flag
            arguments[CommonArgsOut.PRIMARY_STRUCT_OFFSET + (3 * sizeof(float)) + sizeof(ushort)] = this.Enable;

            return arguments;
        }
    }
}
