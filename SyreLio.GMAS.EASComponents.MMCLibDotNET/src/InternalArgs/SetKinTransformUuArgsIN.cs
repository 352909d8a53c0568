using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// This class represent the arguments of MC_CMD_EASOD_SET_KIN_TRANSFORM_UU in the TMC_ISR in the MMCLIB Components project 
    /// </summary>
    /// 
    /// <example>
    /// <code>
    /// // Create an object argument
    /// SetKinTransformUuArgsIN kinArgs;
    /// byte[] arguments;
    /// 
    /// // Enter a three link direct kin type
    /// kinArgs.KinReferenceThreeLink.dInnerLinkLength = 1.0;
    /// kinArgs.KinReferenceThreeLink.dMediumLinkLength = 1.0;
    /// kinArgs.KinReferenceThreeLink.dOuterLinkLength = 1.0;
    /// kinArgs.KinReferenceThreeLink.dShoulderOffset = 1.0;
    /// kinArgs.KinReferenceThreeLink.dWristOffset = 1.0;
    /// kinArgs.KinReferenceThreeLink.dWristTheta2OffsetCoef = 1.0;
    ///                                         
    /// //This will create a two-joint linear transformation between the MCS and the ACS.
    /// kinArgs.KinReferenceThreeLink.sNode[0].ulTrCoef[0] = 0; 
    /// kinArgs.KinReferenceThreeLink.sNode[0].ulTrCoef[1] = 0; 
    /// kinArgs.KinReferenceThreeLink.sNode[0].ulTrCoef[2] = 1; 
    /// kinArgs.KinReferenceThreeLink.sNode[0].iMcsToAcsFuncID = 0; 
    /// kinArgs.KinReferenceThreeLink.sNode[0].hNode = 5; 
    /// kinArgs.KinReferenceThreeLink.sNode[0].eType = (NC_KIN_NODE_TYPE)4; 
    /// 
    /// kinArgs.KinReferenceThreeLink.sNode[1].ulTrCoef[0] = 0; 
    /// kinArgs.KinReferenceThreeLink.sNode[1].ulTrCoef[1] = 0; 
    /// kinArgs.KinReferenceThreeLink.sNode[1].ulTrCoef[2] = 2; 
    /// kinArgs.KinReferenceThreeLink.sNode[1].iMcsToAcsFuncID = 0; 
    /// kinArgs.KinReferenceThreeLink.sNode[1].hNode = 6; 
    /// kinArgs.KinReferenceThreeLink.sNode[1].eType = (NC_KIN_NODE_TYPE)4; 
    /// 
    /// //Number of Axes in this direct kin type is 2.
    /// kinArgs.KinReferenceThreeLink.iNumAxes = 2;
    /// 
    /// //Linear units are mm
    /// kinArgs.LinearUserUnits = (byte)MC_LINEAR_USER_UNITS_ENUM.MC_LINEAR_UU_MILIMETER; 
    /// 
    /// //Rotary units are degrees
    /// kinArgs.RotaryUserUnits = (byte)MC_ROTARY_USER_UNITS_ENUM.MC_ROTARY_UU_DEGREE; 
    /// 
    /// //Buffered command
    /// kinArgs.BufferedMode = MC_BUFFERED_MODE_ENUM.MC_BUFFERED_MODE; 
    /// 
    /// //The execute member must be set seperatly at the end of the command function. 
    /// //This is because of MMC concept that all the MC functions excet the MC_Power have to ba aplyied together, and the execute memeber is apllyied at the very end.
    /// kinArgs.Execute = (byte)MC_BOOL_ENUM.MC_TRUE; 
    /// 
    /// //Get the byte array and send it to the MMCLU.TMC_ISR.
    /// arguments = kinArgs.DataOut();
    /// 
    /// int result = LSL.TMC_ISR(ref tv, 15, arguments);
    /// </code>
    /// </example>
    internal class SetKinTransformUuArgsIN : SwapInParam
    {
        /// <summary>
        /// Kinematic structure.
        /// </summary>
        private MC_KIN_REF_WITH_UU_UNION _ref;

        /// <summary>
        /// linear User Units
        /// </summary>
        private byte _linearUserUnits;

        /// <summary>
        /// rotary User Units
        /// </summary>
        private byte _rotaryUserUnits;

        /// <summary>
        /// padding
        /// </summary>
        private byte[] _padding;


        /// <summary>
        /// Kinematic type. 
        /// </summary>
        private NC_KIN_TYPE _type;

        /// <summary>
        /// Buffered mode
        /// </summary>
        private MC_BUFFERED_MODE_ENUM _mode;

        /// <summary>
        /// Execute flag
        /// </summary>
        private byte _ex;

        /// <summary>
        /// Command size without header field
        /// </summary>
        private static short _size;
        /// <summary>
        /// Number of reserved bytes written between the rotary user units byte and the kinematic
        /// type. DataOut only skips over them, so they stay zero.
        /// </summary>
        public const int PaddingSize = 14;

        #region Properties
        /// <summary>
        /// Gets/Sets the ACS and MCS axes transformation description. By creating the structure, the Buffered is set to default mode value.
        /// </summary>
        public MC_KIN_REF_WITH_UU_UNION KinReference
        {
            get
            {
                return _ref;
            }
            set
            {
                // Assigning a new reference also resets the buffered mode to MC_BUFFERED_MODE. Set
                // BufferedMode after this property if another mode is wanted.
                _mode = MC_BUFFERED_MODE_ENUM.MC_BUFFERED_MODE;
                // This setter leaves _type unchanged. DataOut picks the union member to serialise
                // from _type, so one of the typed setters below must set it.
                _ref = value;

            }
        }

        /// <summary>
        /// Sets scara structure and initializes the buffered mode
        /// </summary>
        public MC_KIN_REF_SCARA KinReferenceScara
        {
            set
            {
                _mode = MC_BUFFERED_MODE_ENUM.MC_BUFFERED_MODE;
                // _type decides which union member DataOut serialises. The last typed setter
                // called wins.
                _type = NC_KIN_TYPE.NC_SCARA_ROBOT_TYPE;
                _ref.stScara = value;
            }
        }
        /// <summary>
        /// Sets three link structure and initializes the buffered mode
        /// </summary>
        public MC_KIN_REF_THREE_LINK KinReferenceThreeLink
        {
            set
            {
                // Each typed setter resets the mode to buffered, so BufferedMode has to be
                // assigned after it to take effect.
                _mode = MC_BUFFERED_MODE_ENUM.MC_BUFFERED_MODE;
                _type = NC_KIN_TYPE.NC_THREE_LINK_ROBOT_TYPE;
                _ref.stThreeLink = value;

            }
        }
        /// <summary>
        /// Sets dual head structure and initializes the buffered mode
        /// </summary>
        public MC_KIN_REF_DUAL_HEAD KinReferenceDualHead
        {
            set
            {
                _mode = MC_BUFFERED_MODE_ENUM.MC_BUFFERED_MODE;
                _type = NC_KIN_TYPE.NC_DUAL_HEAD_ROBOT_TYPE;
                _ref.stDualHead = value;
            }
        }
        /// <summary>
        /// Sets delta structure and initializes the buffered mode
        /// </summary>
        public MC_KIN_REF_DELTA KinReferenceDelta
        {
            set
            {
                _mode = MC_BUFFERED_MODE_ENUM.MC_BUFFERED_MODE;
                _type = NC_KIN_TYPE.NC_DELTA_ROBOT_TYPE;
                _ref.stDelta = value;
            }


        }
        /// <summary>
        /// Sets cartesian structure and initializes the buffered mode
        /// </summary>
        public MC_KIN_REF_CARTESIAN KinReferenceCartesian
        {
            set
            {
                _mode = MC_BUFFERED_MODE_ENUM.MC_BUFFERED_MODE;
                _type = NC_KIN_TYPE.NC_CARTESIAN_TYPE;
                _ref.stCart = value;
            }
        }
        /// <summary>
        /// Sets hexapod structure and initializes the buffered mode
        /// </summary>
        public MC_KIN_REF_HXPD KinReferenceHexapod
        {
            set
            {
                _mode = MC_BUFFERED_MODE_ENUM.MC_BUFFERED_MODE;
                _type = NC_KIN_TYPE.NC_HXPD_ROBOT_TYPE;
                _ref.stHexapod = value;
            }
        }

        /// <summary>
        /// Gets/Sets Linear User units. The MCS axes positions are expressed in these units.
        /// </summary>
        public byte LinearUserUnits
        {
            set
            {
                _linearUserUnits = value;
            }
        }
        /// <summary>
        /// Gets/Sets Rotary User units. The MCS axes positions are expressed in these units.
        /// </summary>
        public byte RotaryUserUnits
        {
            set
            {
                _rotaryUserUnits = value;
            }
        }
        /// <summary>
        /// Gets/Sets Buffered/Aggregate mode - see capabilities chart for commands that must be run exclusively.
        /// </summary>
        public MC_BUFFERED_MODE_ENUM BufferedMode
        {
            set
            {
                _mode = value;
            }
        }
        /// <summary>
        /// Used by the TMC_EAS Library to trigger the execution of the command after all the parameters of the command are set.
        /// </summary>
        public byte Execute
        {
            set
            {
                _ex = value;
            }
        }
        #endregion

        #region IGenericInternal Members

        /// <summary>
        /// Returns MC_CMD_EASOD_SET_KIN_TRANSFORM_UU
        /// </summary>
        public override ushort CommandID
        {
            get
            {
                return (ushort)TMC_EASIOD.MC_CMD_EASOD_SET_KIN_TRANSFORM_UU;
            }
        }

        /// <summary>
        /// Returns size of command, not including the header
        /// </summary>
        public short LengthWithoutHeader
        {
            get
            {

                // The size is cached in a static field, so it is worked out once for every
                // instance of this class. This only holds while the union size and the other
                // constant terms stay fixed.
                if (_size == 0)
                {

                    // The terms follow the order of fields that DataOut writes: union, linear
                    // units, rotary units, padding, type, mode, execute flag, and then the
                    // trailing alignment.
                    _size += (short)MC_KIN_REF_WITH_UU_UNION.Size();
                    _size += sizeof(byte);
                    _size += sizeof(byte);
                    _size += PaddingSize;
                    _size += 4; // Size of type    
                    _size += 4; // Size of mode
                    _size += sizeof(byte); //Size of ex
                    // Seven alignment bytes follow the single execute byte, which brings that last
                    // part up to an 8-byte boundary.
                    _size += 7; //alignment bytes

                }
                return _size;
            }
        }
        /// <summary>
        /// Returns the size of the whole command in bytes
        /// </summary>
        public short Length
        {
            get
            {
                return (short)(this.LengthWithoutHeader + CommonArgsOut.COMMON_DATA_SIZE); //Size of header (Command-ID + Length)
            }
        }

        #endregion

        /// <summary>
        /// Constructor for the SetKinTransformUu arguments.
        /// </summary>
        public SetKinTransformUuArgsIN() :
            base()
        {
            _ref = new MC_KIN_REF_WITH_UU_UNION();
            _padding = new byte[PaddingSize];
        }

        /// <summary>
        /// Returns the command with it's parameters in a byte array
        /// </summary>
        /// <returns>Byte Array</returns>
        public override byte[] DataOut()
        {
            // Every multi-byte value is passed through swap before BitConverter writes it, so the
            // host byte order is converted into the order the controller expects.
            ushort cmdID = swap(this.CommandID);
            short length = swap(this.LengthWithoutHeader);
            ushort axisRef = swap(this.AxisReference);
            // The kinematic union starts at the primary struct offset. Each case writes its own
            // fields from here on.
            int index = CommonArgsOut.PRIMARY_STRUCT_OFFSET;
            int arg = 0; //used to calculate offset for the nodes array
            // One buffer covers all node slots. Every slot is MC_KIN_NODE_DEF.Size() bytes, and
            // all MAX_KIN_NODES slots are written whatever iNumAxes says.
            byte[] nodes = new byte[(int)MC_KIN_NODE_DEF.Size() * (int)TMC_CONSTANTS.MAX_KIN_NODES];
            byte[] Args = new byte[(int)this.Length];

            System.BitConverter.GetBytes(cmdID).CopyTo(Args, CommonArgsOut.CMD_ID_OFFSET);
            System.BitConverter.GetBytes(length).CopyTo(Args, CommonArgsOut.LENGTH_OFFSET);
            System.BitConverter.GetBytes(axisRef).CopyTo(Args, CommonArgsOut.AXIS_REF_OFFSET);

            // Each case writes only its own union member. Afterwards index is reset to the end of
            // the whole union, so the trailing fields always land at the same offset whichever
            // type was chosen.
            switch (_type)
            {

                case NC_KIN_TYPE.NC_THREE_LINK_ROBOT_TYPE:

                    System.BitConverter.GetBytes(swap(_ref.stThreeLink.dInnerLinkLength)).CopyTo(Args, index); // dInnerLinkLength ,float double user coefficient
                    index += sizeof(double);

                    System.BitConverter.GetBytes(swap(_ref.stThreeLink.dMediumLinkLength)).CopyTo(Args, index); //dMediumLinkLength ,float double user coefficient
                    index += sizeof(double);

                    System.BitConverter.GetBytes(swap(_ref.stThreeLink.dOuterLinkLength)).CopyTo(Args, index);//dOuterLinkLength ,float double user coefficient
                    index += sizeof(double);

                    System.BitConverter.GetBytes(swap(_ref.stThreeLink.dShoulderOffset)).CopyTo(Args, index);//dShoulderOffset ,float double user coefficient
                    index += sizeof(double);

                    System.BitConverter.GetBytes(swap(_ref.stThreeLink.dWristOffset)).CopyTo(Args, index); //dWristOffset ,float double user coefficient
                    index += sizeof(double);

                    System.BitConverter.GetBytes(swap(_ref.stThreeLink.dWristTheta2OffsetCoef)).CopyTo(Args, index); //dWristTheta2OffsetCoef ,float double user coefficient
                    index += sizeof(double);
                    for (int i = 0; i < (int)TMC_CONSTANTS.MAX_KIN_NODES; i++)
                    {
                        for (int j = 0; j < (int)TMC_CONSTANTS.THREE_COEF_DIM; j++)
                        {
                            System.BitConverter.GetBytes(swap(_ref.stThreeLink.sNode[i].ulTrCoef[j])).CopyTo(nodes, arg); //Node transformation coefficient
                            arg += sizeof(double);
                        }
                        System.BitConverter.GetBytes(swap((int)_ref.stThreeLink.sNode[i].iMcsToAcsFuncID)).CopyTo(nodes, arg); //iMcsToAcsFuncID
                        arg += sizeof(Int32);

                        System.BitConverter.GetBytes(swap((uint)_ref.stThreeLink.sNode[i].hNode)).CopyTo(nodes, arg); //hNode handle to output node on ACS .. unsigned long
                        arg += sizeof(UInt32);


                        System.BitConverter.GetBytes(swap((uint)_ref.stThreeLink.sNode[i].eType)).CopyTo(nodes, arg); //eType
                        // Moving arg to the start of the next slot skips the unwritten tail of the
                        // slot, including the eType bytes themselves, so each node begins at a
                        // fixed stride.
                        arg = (int)(MC_KIN_NODE_DEF.Size() * (i + 1));
                    }
                    nodes.CopyTo(Args, index);//Node transformation definitions. See NC_MC_KIN_NODE_DEF
                    index += nodes.Length;


                    System.BitConverter.GetBytes(swap(_ref.stThreeLink.iNumAxes)).CopyTo(Args, index); //Number of valid axis transformations in above union
                    index += 4;

                    Args[index] = (byte)_ref.stThreeLink.cElbowSign;
                    index++;


                    Args[index] = _ref.stThreeLink.cPadding1;
                    index++;

                    Args[index] = _ref.stThreeLink.cPadding2;
                    index++;

                    Args[index] = _ref.stThreeLink.cPadding3;
                    // The last padding byte is written without advancing index, because index is
                    // reset to the end of the union straight away.
                    index = (int)MC_KIN_REF_WITH_UU_UNION.Size() + CommonArgsOut.PRIMARY_STRUCT_OFFSET;
                    break;

                case NC_KIN_TYPE.NC_SCARA_ROBOT_TYPE:

                    System.BitConverter.GetBytes(swap(_ref.stScara.dInnerLinkLength)).CopyTo(Args, index); // dInnerLinkLength ,float double user coefficient
                    index += sizeof(double);

                    System.BitConverter.GetBytes(swap(_ref.stScara.dOuterLinkLength)).CopyTo(Args, index);//dOuterLinkLength ,float double user coefficient
                    index += sizeof(double);

                    System.BitConverter.GetBytes(swap(_ref.stScara.dShoulderOffset)).CopyTo(Args, index);//dShoulderOffset ,float double user coefficient
                    index += sizeof(double);

                    System.BitConverter.GetBytes(swap(_ref.stScara.dWristOffset)).CopyTo(Args, index); //dWristOffset ,float double user coefficient
                    index += sizeof(double);

                    System.BitConverter.GetBytes(swap(_ref.stScara.dWristTheta2OffsetCoef)).CopyTo(Args, index); //dWristTheta2OffsetCoef ,float double user coefficient
                    index += sizeof(double);
                    for (int i = 0; i < (int)TMC_CONSTANTS.MAX_KIN_NODES; i++)
                    {
                        for (int j = 0; j < (int)TMC_CONSTANTS.THREE_COEF_DIM; j++)
                        {
                            System.BitConverter.GetBytes(swap(_ref.stScara.sNode[i].ulTrCoef[j])).CopyTo(nodes, arg); //Node transformation coefficient
                            arg += sizeof(double);
                        }

                        System.BitConverter.GetBytes(swap((int)_ref.stScara.sNode[i].iMcsToAcsFuncID)).CopyTo(nodes, arg); //iMcsToAcsFuncID
                        arg += sizeof(Int32);

                        System.BitConverter.GetBytes(swap((uint)_ref.stScara.sNode[i].hNode)).CopyTo(nodes, arg); //hNode handle to output node on ACS .. unsigned long
                        arg += sizeof(UInt32);

                        System.BitConverter.GetBytes(swap((uint)_ref.stScara.sNode[i].eType)).CopyTo(nodes, arg); //eType
                        arg = (int)(MC_KIN_NODE_DEF.Size() * (i + 1));
                    }
                    nodes.CopyTo(Args, index);//Node transformation definitions. See NC_MC_KIN_NODE_DEF
                    index += nodes.Length;



                    System.BitConverter.GetBytes(swap(_ref.stScara.iNumAxes)).CopyTo(Args, index); //Number of valid axis transformations in above union
                    index += 4;

                    Args[index] = (byte)_ref.stScara.cElbowSign;
                    index++;


                    Args[index] = _ref.stScara.cPadding1;
                    index++;

                    Args[index] = _ref.stScara.cPadding2;
                    index++;

                    Args[index] = _ref.stScara.cPadding3;
                    index = (int)MC_KIN_REF_WITH_UU_UNION.Size() + CommonArgsOut.PRIMARY_STRUCT_OFFSET;
                    break;
                case NC_KIN_TYPE.NC_DELTA_ROBOT_TYPE:

                    System.BitConverter.GetBytes(swap(_ref.stDelta.dbArm)).CopyTo(Args, index); //dbArm ,float double user coefficient 
                    index += sizeof(double);

                    System.BitConverter.GetBytes(swap(_ref.stDelta.dbForeArm)).CopyTo(Args, index);//dbForeArm ,float double user coefficient
                    index += sizeof(double);

                    System.BitConverter.GetBytes(swap(_ref.stDelta.dbBaseRadius)).CopyTo(Args, index);//dbBaseRadius ,float double user coefficient
                    index += sizeof(double);

                    System.BitConverter.GetBytes(swap(_ref.stDelta.dbEndEffectorRadius)).CopyTo(Args, index); //dbEndEffectorRadius ,float double user coefficient
                    index += sizeof(double);
                    for (int i = 0; i < (int)TMC_CONSTANTS.MAX_KIN_NODES; i++)
                    {
                        for (int j = 0; j < (int)TMC_CONSTANTS.THREE_COEF_DIM; j++)
                        {
                            System.BitConverter.GetBytes(swap(_ref.stDelta.sNode[i].ulTrCoef[j])).CopyTo(nodes, arg); //Node transformation coefficient
                            arg += sizeof(double);
                        }

                        System.BitConverter.GetBytes(swap((int)_ref.stDelta.sNode[i].iMcsToAcsFuncID)).CopyTo(nodes, arg); //iMcsToAcsFuncID
                        arg += sizeof(Int32);

                        System.BitConverter.GetBytes(swap((uint)_ref.stDelta.sNode[i].hNode)).CopyTo(nodes, arg); //hNode handle to output node on ACS .. unsigned long
                        arg += sizeof(UInt32);

                        System.BitConverter.GetBytes(swap((uint)_ref.stDelta.sNode[i].eType)).CopyTo(nodes, arg); //eType
                        arg = (int)(MC_KIN_NODE_DEF.Size() * (i + 1));
                    }
                    nodes.CopyTo(Args, index);//Node transformation definitions. See NC_MC_KIN_NODE_DEF
                    index += nodes.Length;

                    System.BitConverter.GetBytes(swap(_ref.stDelta.iNumAxes)).CopyTo(Args, index); //Number of valid axis transformations in above union
                    // Here iNumAxes is written and index moves to the end of the union at once.
                    // Every byte between the last written field and that point stays zero from the
                    // array allocation.
                    index = (int)MC_KIN_REF_WITH_UU_UNION.Size() + CommonArgsOut.PRIMARY_STRUCT_OFFSET;
                    break;
                case NC_KIN_TYPE.NC_CARTESIAN_TYPE:


                    for (int i = 0; i < (int)TMC_CONSTANTS.MAX_KIN_NODES; i++)
                    {
                        for (int j = 0; j < (int)TMC_CONSTANTS.THREE_COEF_DIM; j++)
                        {
                            System.BitConverter.GetBytes(swap(_ref.stCart.sNode[i].ulTrCoef[j])).CopyTo(nodes, arg); //Node transformation coefficient
                            arg += sizeof(double);
                        }

                        System.BitConverter.GetBytes(swap((int)_ref.stCart.sNode[i].iMcsToAcsFuncID)).CopyTo(nodes, arg); //iMcsToAcsFuncID
                        arg += sizeof(Int32);

                        System.BitConverter.GetBytes(swap((uint)_ref.stCart.sNode[i].hNode)).CopyTo(nodes, arg); //hNode handle to output node on ACS .. unsigned long
                        arg += sizeof(UInt32);

                        System.BitConverter.GetBytes(swap((uint)_ref.stCart.sNode[i].eType)).CopyTo(nodes, arg); //eType
                        arg = (int)(MC_KIN_NODE_DEF.Size() * (i + 1));
                    }
                    nodes.CopyTo(Args, index);//Node transformation definitions. See NC_MC_KIN_NODE_DEF
                    index += nodes.Length;

                    System.BitConverter.GetBytes(swap(_ref.stCart.iNumAxes)).CopyTo(Args, index); //Number of valid axis transformations in above union
                    index = (int)MC_KIN_REF_WITH_UU_UNION.Size() + CommonArgsOut.PRIMARY_STRUCT_OFFSET;
                    break;

                case NC_KIN_TYPE.NC_DUAL_HEAD_ROBOT_TYPE:
                    System.BitConverter.GetBytes(swap(_ref.stDualHead.dOffsetX2)).CopyTo(Args, index);
                    index += sizeof(double);

                    System.BitConverter.GetBytes(swap(_ref.stDualHead.dOffsetY2)).CopyTo(Args, index);
                    index += sizeof(double);

                    System.BitConverter.GetBytes(swap(_ref.stDualHead.dOffsetZ2)).CopyTo(Args, index);
                    index += sizeof(double);

                    System.BitConverter.GetBytes(swap(_ref.stDualHead.dOffsetW)).CopyTo(Args, index);
                    index += sizeof(double);
                    for (int i = 0; i < (int)TMC_CONSTANTS.MAX_KIN_NODES; i++)
                    {
                        for (int j = 0; j < (int)TMC_CONSTANTS.THREE_COEF_DIM; j++)
                        {
                            System.BitConverter.GetBytes(swap(_ref.stDualHead.sNode[i].ulTrCoef[j])).CopyTo(nodes, arg); //Node transformation coefficient
                            arg += sizeof(double);
                        }

                        System.BitConverter.GetBytes(swap((int)_ref.stDualHead.sNode[i].iMcsToAcsFuncID)).CopyTo(nodes, arg); //iMcsToAcsFuncID
                        arg += sizeof(Int32);

                        System.BitConverter.GetBytes(swap((uint)_ref.stDualHead.sNode[i].hNode)).CopyTo(nodes, arg); //hNode handle to output node on ACS .. unsigned long
                        arg += sizeof(UInt32);

                        System.BitConverter.GetBytes(swap((uint)_ref.stDualHead.sNode[i].eType)).CopyTo(nodes, arg); //eType
                        arg = (int)(MC_KIN_NODE_DEF.Size() * (i + 1));
                    }
                    nodes.CopyTo(Args, index);//Node transformation definitions. See NC_MC_KIN_NODE_DEF
                    // This case advances by arg instead of nodes.Length. After the loop arg equals
                    // Size() * MAX_KIN_NODES, so the two come to the same value.
                    index += arg;

                    System.BitConverter.GetBytes(swap((int)_ref.stDualHead.eRotAngleUnits)).CopyTo(Args, index);
                    index += 4;

                    System.BitConverter.GetBytes(swap(_ref.stDualHead.iNumAxes)).CopyTo(Args, index); //Number of valid axis transformations in above union
                    index += 4;

                    Args[index] = _ref.stDualHead.cAutoOffset;
                    index++;

                    Args[index] = _ref.stDualHead.cSpare1;
                    index++;

                    Args[index] = _ref.stDualHead.cSpare2;
                    index++;

                    Args[index] = _ref.stDualHead.cSpare3;

                    // The loop below writes 100 zero words, which is 400 bytes, starting at the
                    // cSpare3 byte. The first word overwrites cSpare3 with zero.
                    int fill = 0;

                    for (int i = 0; i < 100; i++)
                    {
                        System.BitConverter.GetBytes(swap(fill)).CopyTo(Args, index);
                        index += 4;
                    }

                    index = (int)MC_KIN_REF_WITH_UU_UNION.Size() + CommonArgsOut.PRIMARY_STRUCT_OFFSET;
                    break;

                case NC_KIN_TYPE.NC_HXPD_ROBOT_TYPE:

                    System.BitConverter.GetBytes(swap(_ref.stHexapod.rb)).CopyTo(Args, index);
                    index += sizeof(double);

                    System.BitConverter.GetBytes(swap(_ref.stHexapod.rp)).CopyTo(Args, index);
                    index += sizeof(double);

                    System.BitConverter.GetBytes(swap(_ref.stHexapod.l_max)).CopyTo(Args, index);
                    index += sizeof(double);

                    System.BitConverter.GetBytes(swap(_ref.stHexapod.l_min)).CopyTo(Args, index);
                    index += sizeof(double);

                    System.BitConverter.GetBytes(swap(_ref.stHexapod.hb)).CopyTo(Args, index);
                    index += sizeof(double);

                    System.BitConverter.GetBytes(swap(_ref.stHexapod.hp)).CopyTo(Args, index);
                    index += sizeof(double);

                    System.BitConverter.GetBytes(swap(_ref.stHexapod.alpha_low)).CopyTo(Args, index);
                    index += sizeof(double);

                    System.BitConverter.GetBytes(swap(_ref.stHexapod.alpha_up)).CopyTo(Args, index);
                    index += sizeof(double);

                    System.BitConverter.GetBytes(swap(_ref.stHexapod.gamma_b)).CopyTo(Args, index);
                    index += sizeof(double);

                    System.BitConverter.GetBytes(swap(_ref.stHexapod.gamma_p)).CopyTo(Args, index);
                    index += sizeof(double);

                    System.BitConverter.GetBytes(swap(_ref.stHexapod.beta_b)).CopyTo(Args, index);
                    index += sizeof(double);

                    System.BitConverter.GetBytes(swap(_ref.stHexapod.beta_p)).CopyTo(Args, index);
                    index += sizeof(double);


                    for (int i = 0; i < (int)TMC_CONSTANTS.MAX_KIN_NODES; i++)
                    {
                        for (int j = 0; j < (int)TMC_CONSTANTS.THREE_COEF_DIM; j++)
                        {
                            System.BitConverter.GetBytes(swap(_ref.stHexapod.sNode[i].ulTrCoef[j])).CopyTo(nodes, arg); //Node transformation coefficient
                            arg += sizeof(double);
                        }

                        System.BitConverter.GetBytes(swap((int)_ref.stHexapod.sNode[i].iMcsToAcsFuncID)).CopyTo(nodes, arg); //iMcsToAcsFuncID
                        arg += sizeof(Int32);

                        System.BitConverter.GetBytes(swap((uint)_ref.stHexapod.sNode[i].hNode)).CopyTo(nodes, arg); //hNode handle to output node on ACS .. unsigned long
                        arg += sizeof(UInt32);

                        System.BitConverter.GetBytes(swap((uint)_ref.stHexapod.sNode[i].eType)).CopyTo(nodes, arg); //eType
                        arg = (int)(MC_KIN_NODE_DEF.Size() * (i + 1));
                    }

                    nodes.CopyTo(Args, index);
                    index += nodes.Length;

                    System.BitConverter.GetBytes(swap(_ref.stHexapod.iNumAxes)).CopyTo(Args, index);
                    index += 4;

                    // The end of the union is recomputed here, so the increment just above has no
                    // effect on where the following fields land.
                    index = (int)MC_KIN_REF_WITH_UU_UNION.Size() + CommonArgsOut.PRIMARY_STRUCT_OFFSET;
                    break;
                default:
                    // An unset or unknown _type gives null instead of a packet, so callers must
                    // check the result.
                    return null;


            }



            // From this point on the layout is the same for every kinematic type: the two unit
            // bytes, then 14 padding bytes, then type and mode as 32-bit values, then the execute
            // flag.
            Args[index] = _linearUserUnits;
            index++;

            Args[index] = _rotaryUserUnits;
            index++;
            index += PaddingSize; //padding
            System.BitConverter.GetBytes(swap((int)_type)).CopyTo(Args, index);
            index += sizeof(Int32); // type
            System.BitConverter.GetBytes(swap((int)_mode)).CopyTo(Args, index);
            index += 4;

            // The execute byte is the last field written. The 7 alignment bytes counted in
            // LengthWithoutHeader after it stay zero.
            Args[index] = _ex;




            return Args;
        }


    }
}
