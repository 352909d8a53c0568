/*
 * Builds the outgoing byte packet for a kinematic-transform command that carries one robot
 * geometry record. Callers choose the robot kind through one of the typed KinReference setters.
 * Each typed setter stores the geometry in the shared union, records the kind in _type and forces
 * buffered mode, and Execute sets a one-byte flag. DataOut then lays out an 8-byte header, the
 * geometry fields for the selected kind inside a region as wide as the whole union, and then kind,
 * mode and execute, all in an array sized by Length. Every multi-byte value passes through the
 * base class swap before its bytes are copied.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Holds the arguments for one command; a typed setter must be called before DataOut, since
    /// _type chooses which union member is serialized.
    /// </summary>
    class SetKinTransformExArgsIN : SwapInParam
    {
        /// <summary>
        /// Geometry record shared by all robot kinds; DataOut reads only the member that matches
        /// _type.
        /// </summary>
        private MC_KIN_REF_UNION _ref;
        /// <summary>
        /// Selects the DataOut branch; only the typed setters assign it, so using KinReference
        /// alone leaves the previous or default kind in place.
        /// </summary>
        private NC_KIN_TYPE _type;
        /// <summary>
        /// Written right after the kind in the packet; every setter in this class forces it to
        /// buffered mode.
        /// </summary>
        private MC_BUFFERED_MODE_ENUM _mode;
        /// <summary>
        /// Execute flag, copied as the last written byte of the packet.
        /// </summary>
        private Byte _ex;
        /// <summary>
        /// Static, so the packet length is computed once and shared by all instances; zero means it
        /// has not been computed yet.
        /// </summary>
        private static short _size;

        /// <summary>
        /// Replaces the whole union and sets buffered mode but does not change _type, so DataOut
        /// still serializes the member chosen by the last typed setter.
        /// </summary>
        public MC_KIN_REF_UNION KinReference
        {
            get { return _ref; }
            set
            {
                _mode = MC_BUFFERED_MODE_ENUM.MC_BUFFERED_MODE;
                _ref = value;
            }
        }
        /// <summary>
        /// Each typed setter writes one union member and sets the matching kind and buffered mode;
        /// the last one called decides what DataOut emits.
        /// </summary>
        public MC_KIN_REF_SCARA KinReferenceScara
        {
            set
            {
                _mode = MC_BUFFERED_MODE_ENUM.MC_BUFFERED_MODE;
                _type = NC_KIN_TYPE.NC_SCARA_ROBOT_TYPE;
                _ref.stScara = value;
            }
        }
        public MC_KIN_REF_THREE_LINK KinReferenceThreeLink
        {
            set
            {
                _mode = MC_BUFFERED_MODE_ENUM.MC_BUFFERED_MODE;
                _type = NC_KIN_TYPE.NC_THREE_LINK_ROBOT_TYPE;
                _ref.stThreeLink = value;
            }
        }
        public MC_KIN_REF_DUAL_HEAD KinReferenceDualHead
        {
            set
            {
                _mode = MC_BUFFERED_MODE_ENUM.MC_BUFFERED_MODE;
                _type = NC_KIN_TYPE.NC_DUAL_HEAD_ROBOT_TYPE;
                _ref.stDualHead = value;
            }
        }
        public MC_KIN_REF_DELTA KinReferenceDelta
        {
            set
            {
                _mode = MC_BUFFERED_MODE_ENUM.MC_BUFFERED_MODE;
                _type = NC_KIN_TYPE.NC_DELTA_ROBOT_TYPE;
                _ref.stDelta = value;
            }
        }
        public MC_KIN_REF_CARTESIAN KinReferenceCartesian
        {
            set
            {
                _mode = MC_BUFFERED_MODE_ENUM.MC_BUFFERED_MODE;
                _type = NC_KIN_TYPE.NC_CARTESIAN_TYPE;
                _ref.stCart = value;
            }
        }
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
        /// Write-only; DataOut places this byte at union size plus 16 in the packet.
        /// </summary>
        public Byte Execute{ set{_ex = value;}}
        /// <summary>
        /// Fixed command identifier, written into the first two bytes of the packet.
        /// </summary>
        public override UInt16 CommandID 
        {
            get { return 8423; } 
        }

        /// <summary>
        /// Total packet size in bytes: the union plus 24 bytes of header and trailer. For example,
        /// if MC_KIN_REF_UNION.Size() returned 1000, Length would be 1024 and the header length
        /// field would carry 1016.
        /// </summary>
        public Int16 Length
        {
            get
            {
                // Because _size is static, the sum below runs only on the first call; later calls
                // from any instance return the cached value.
                if (_size != 0)
                    return _size;
                _size += (short)MC_KIN_REF_UNION.Size();
                _size += 8; //add the preBuff struct
                _size += 1; //add execute
                _size += 7; //add padding
                _size += 8; //add options
                return _size;
            }
        }
        /// <summary>
        /// Creates the union up front so each typed setter only has to fill in its own member.
        /// </summary>
        public SetKinTransformExArgsIN()
        {
            _ref = new MC_KIN_REF_UNION();
        }
       
        /// <summary>
        /// Serializes the command, or returns null when _type matches none of the six handled
        /// kinds. The command goes at byte 0, the length at byte 4, the axis reference at byte 6
        /// and the union region from byte 8, followed by kind, mode and execute. Bytes 2 and 3, and
        /// any slot not written, stay zero because the array is freshly allocated.
        /// </summary>
        public override byte[] DataOut()
        {
            UInt16 newCmd = swap(CommandID);
            // The header length leaves out the 8 header bytes, so it counts only the union region
            // and the trailer.
            Int16 newLength = swap((short)(this.Length - 8));
            UInt16 newAxis = swap(AxisReference);
            // Sized by Length, so the cached static size also fixes the buffer size.
            Byte[] ret = new Byte[(int)this.Length];
            BitConverter.GetBytes(newCmd).CopyTo(ret, 0);
            BitConverter.GetBytes(newLength).CopyTo(ret, 4);
            BitConverter.GetBytes(newAxis).CopyTo(ret, 6);
            int offset = 8;  //cmd(uint16),length(int16),AxisReference(uint16)
            // Scratch buffer for the 16 node records; each node occupies a fixed stride of
            // MC_KIN_NODE_DEF.Size() bytes.
            int size = (int)MC_KIN_NODE_DEF.Size() * 16;
            Byte[] tempbuff = new Byte[size];
            int tempoffset = 0;
            // Each branch writes the kind-specific scalar fields first, then the node table, then
            // the axis count and any trailing bytes. Every branch ends by moving offset to the end
            // of the union region.
            switch (_type)
            {
                case NC_KIN_TYPE.NC_THREE_LINK_ROBOT_TYPE:
                    BitConverter.GetBytes(swap(_ref.stThreeLink.dInnerLinkLength)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    BitConverter.GetBytes(swap(_ref.stThreeLink.dMediumLinkLength)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    BitConverter.GetBytes(swap(_ref.stThreeLink.dOuterLinkLength)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    BitConverter.GetBytes(swap(_ref.stThreeLink.dShoulderOffset)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    BitConverter.GetBytes(swap(_ref.stThreeLink.dWristOffset)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    BitConverter.GetBytes(swap(_ref.stThreeLink.dWristTheta2OffsetCoef)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    // For each node, three Double coefficients are written, then three Int32
                    // values, 36 bytes in total.
                    for (int i = 0; i < 16; i++)
                    {
                        for (int j = 0; j < 3; j++)
                        {
                            BitConverter.GetBytes(swap(_ref.stThreeLink.sNode[i].ulTrCoef[j])).CopyTo(tempbuff, tempoffset);
                            tempoffset += sizeof(Double);
                        }
                        BitConverter.GetBytes(swap((Int32)_ref.stThreeLink.sNode[i].iMcsToAcsFuncID)).CopyTo(tempbuff, tempoffset);
                        tempoffset += sizeof(Int32);
                        BitConverter.GetBytes(swap((Int32)_ref.stThreeLink.sNode[i].hNode)).CopyTo(tempbuff, tempoffset);
                        tempoffset += sizeof(Int32);
                        BitConverter.GetBytes(swap((Int32)_ref.stThreeLink.sNode[i].eType)).CopyTo(tempbuff, tempoffset);
                        // Jumps to the start of the next node's stride instead of adding four, so
                        // any bytes of a node beyond the 36 written stay zero. With a 40-byte node
                        // size, node 1 would begin at byte 40.
                        tempoffset = (Int32)((i + 1) * (UInt32)MC_KIN_NODE_DEF.Size());
                    }
                    // Copies the whole node table, its zero gaps included, directly after the
                    // scalar fields.
                    tempbuff.CopyTo(ret, offset);
                    offset += tempbuff.Length;
                    BitConverter.GetBytes(swap(_ref.stThreeLink.iNumAxes)).CopyTo(ret, offset);
                    offset += sizeof(Int32);
                    // The elbow sign is stored as a single byte cast, followed by the three
                    // padding bytes taken from the record.
                    ret[offset] = (Byte)_ref.stThreeLink.cElbowSign;
                    offset += sizeof(Byte);
                    ret[offset] = _ref.stThreeLink.cPadding1;
                    offset += sizeof(Byte);
                    ret[offset] = _ref.stThreeLink.cPadding2;
                    offset += sizeof(Byte);
                    ret[offset] = _ref.stThreeLink.cPadding3;
                    // Resets offset to the end of the union region, 8 header bytes plus the union
                    // size, so the trailer lands at the same place whatever this branch wrote.
                    // Bytes between the last field and that point stay zero.
                    offset = (int)MC_KIN_REF_UNION.Size() + 8; //kintransformex specific
                    break;
                // Same layout as the three-link case without the medium link length: five Doubles
                // come before the node table.
                case NC_KIN_TYPE.NC_SCARA_ROBOT_TYPE:
                    BitConverter.GetBytes(swap(_ref.stScara.dInnerLinkLength)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    BitConverter.GetBytes(swap(_ref.stScara.dOuterLinkLength)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    BitConverter.GetBytes(swap(_ref.stScara.dShoulderOffset)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    BitConverter.GetBytes(swap(_ref.stScara.dWristOffset)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    BitConverter.GetBytes(swap(_ref.stScara.dWristTheta2OffsetCoef)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    for (int i = 0; i < 16; i++)
                    {
                        for (int j = 0; j < 3; j++)
                        {
                            BitConverter.GetBytes(swap(_ref.stScara.sNode[i].ulTrCoef[j])).CopyTo(tempbuff, tempoffset);
                            tempoffset += sizeof(Double);
                        }
                        BitConverter.GetBytes(swap((Int32)_ref.stScara.sNode[i].iMcsToAcsFuncID)).CopyTo(tempbuff, tempoffset);
                        tempoffset += sizeof(Int32);
                        BitConverter.GetBytes(swap((Int32)_ref.stScara.sNode[i].hNode)).CopyTo(tempbuff, tempoffset);
                        tempoffset += sizeof(Int32);
                        BitConverter.GetBytes(swap((Int32)_ref.stScara.sNode[i].eType)).CopyTo(tempbuff, tempoffset);
                        tempoffset = (Int32)((i + 1) * (UInt32)MC_KIN_NODE_DEF.Size());
                    }
                    tempbuff.CopyTo(ret, offset);
                    offset += tempbuff.Length;
                    BitConverter.GetBytes(swap(_ref.stScara.iNumAxes)).CopyTo(ret, offset);
                    offset += sizeof(Int32);
                    ret[offset] = (Byte)_ref.stScara.cElbowSign;
                    offset += sizeof(Byte);
                    ret[offset] = _ref.stScara.cPadding1;
                    offset += sizeof(Byte);
                    ret[offset] = _ref.stScara.cPadding2;
                    offset += sizeof(Byte);
                    ret[offset] = _ref.stScara.cPadding3;
                    offset = (int)MC_KIN_REF_UNION.Size() + 8; //kintransformex specific
                    break;
                // Four Double dimensions, the node table and the axis count; no trailing single
                // bytes are written for this kind.
                case NC_KIN_TYPE.NC_DELTA_ROBOT_TYPE:
                    BitConverter.GetBytes(swap(_ref.stDelta.dbArm)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    BitConverter.GetBytes(swap(_ref.stDelta.dbForeArm)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    BitConverter.GetBytes(swap(_ref.stDelta.dbBaseRadius)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    BitConverter.GetBytes(swap(_ref.stDelta.dbEndEffectorRadius)).CopyTo(ret, offset);
                    offset += sizeof(Double);

                    for (int i = 0; i < 16; i++)
                    {
                        for (int j = 0; j < 3; j++)
                        {
                            BitConverter.GetBytes(swap(_ref.stDelta.sNode[i].ulTrCoef[j])).CopyTo(tempbuff, tempoffset);
                            tempoffset += sizeof(Double);
                        }
                        BitConverter.GetBytes(swap((Int32)_ref.stDelta.sNode[i].iMcsToAcsFuncID)).CopyTo(tempbuff, tempoffset);
                        tempoffset += sizeof(Int32);
                        BitConverter.GetBytes(swap((Int32)_ref.stDelta.sNode[i].hNode)).CopyTo(tempbuff, tempoffset);
                        tempoffset += sizeof(Int32);
                        BitConverter.GetBytes(swap((Int32)_ref.stDelta.sNode[i].eType)).CopyTo(tempbuff, tempoffset);
                        tempoffset = (Int32)((i + 1) * (UInt32)MC_KIN_NODE_DEF.Size());

                    }
                    tempbuff.CopyTo(ret, offset);
                    offset += tempbuff.Length;
                    BitConverter.GetBytes(swap(_ref.stDelta.iNumAxes)).CopyTo(ret, offset);
                    offset = (int)MC_KIN_REF_UNION.Size() + 8; //kintransformex specific
                    break;
                // No scalar fields come before the node table here, so the table starts directly
                // at byte 8.
                case NC_KIN_TYPE.NC_CARTESIAN_TYPE:
                    for (int i = 0; i < 16; i++)
                    {
                        for (int j = 0; j < 3; j++)
                        {
                            BitConverter.GetBytes(swap(_ref.stCart.sNode[i].ulTrCoef[j])).CopyTo(tempbuff, tempoffset);
                            tempoffset += sizeof(Double);
                        }
                        BitConverter.GetBytes(swap((Int32)_ref.stCart.sNode[i].iMcsToAcsFuncID)).CopyTo(tempbuff, tempoffset);
                        tempoffset += sizeof(Int32);
                        BitConverter.GetBytes(swap((Int32)_ref.stCart.sNode[i].hNode)).CopyTo(tempbuff, tempoffset);
                        tempoffset += sizeof(Int32);
                        BitConverter.GetBytes(swap((Int32)_ref.stCart.sNode[i].eType)).CopyTo(tempbuff, tempoffset);
                        tempoffset = (Int32)((i + 1) * (UInt32)MC_KIN_NODE_DEF.Size());
                    }
                    tempbuff.CopyTo(ret, offset);
                    offset += tempbuff.Length;
                    BitConverter.GetBytes(swap(_ref.stCart.iNumAxes)).CopyTo(ret, offset);
                    offset = (int)MC_KIN_REF_UNION.Size() + 8; //kintransformex specific
                    break;


                // Four Double offsets come before the node table. After it come the rotation angle
                // units and the axis count as Int32 values, then four single bytes.
                case NC_KIN_TYPE.NC_DUAL_HEAD_ROBOT_TYPE:
                    BitConverter.GetBytes(swap(_ref.stDualHead.dOffsetX2)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    BitConverter.GetBytes(swap(_ref.stDualHead.dOffsetY2)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    BitConverter.GetBytes(swap(_ref.stDualHead.dOffsetZ2)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    BitConverter.GetBytes(swap(_ref.stDualHead.dOffsetW)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    for (int i = 0; i < 16; i++)
                    {
                        for (int j = 0; j < 3; j++)
                        {
                            BitConverter.GetBytes(swap(_ref.stDualHead.sNode[i].ulTrCoef[j])).CopyTo(tempbuff, tempoffset);
                            tempoffset += sizeof(Double);
                        }
                        BitConverter.GetBytes(swap((Int32)_ref.stDualHead.sNode[i].iMcsToAcsFuncID)).CopyTo(tempbuff, tempoffset);
                        tempoffset += sizeof(Int32);
                        BitConverter.GetBytes(swap((Int32)_ref.stDualHead.sNode[i].hNode)).CopyTo(tempbuff, tempoffset);
                        tempoffset += sizeof(Int32);
                        BitConverter.GetBytes(swap((Int32)_ref.stDualHead.sNode[i].eType)).CopyTo(tempbuff, tempoffset);
                        tempoffset = (Int32)((i + 1) * (UInt32)MC_KIN_NODE_DEF.Size());
                    }
                    tempbuff.CopyTo(ret, offset);
                    // After the loop, tempoffset equals the node table length, 16 times the node
                    // size, so this advances the same distance as the other branches.
                    offset += tempoffset;
                    BitConverter.GetBytes(swap((Int32)_ref.stDualHead.eRotAngleUnits)).CopyTo(ret, offset);
                    offset += sizeof(Int32);
                    BitConverter.GetBytes(swap(_ref.stDualHead.iNumAxes)).CopyTo(ret, offset);
                    offset += sizeof(Int32);
                    ret[offset] = _ref.stDualHead.cAutoOffset;
                    offset += sizeof(Byte);
                    ret[offset] = _ref.stDualHead.cSpare1;
                    offset += sizeof(Byte);
                    ret[offset] = _ref.stDualHead.cSpare2;
                    offset += sizeof(Byte);
                    ret[offset] = _ref.stDualHead.cSpare3;
                    // Writes 100 zero Int32 values, 400 bytes, starting at the current offset,
                    // before the reset below.
                    Int32 empty = 0;
                    for (int j = 0; j < 100; j++)
                    {
                        BitConverter.GetBytes(swap(empty)).CopyTo(ret, offset);
                        offset += sizeof(Int32);
                    }

                    offset = (int)MC_KIN_REF_UNION.Size() + 8; //kintransformex specific
                    break;



                // Twelve Double parameters come before the node table, the longest scalar prefix
                // of the six kinds.
                case NC_KIN_TYPE.NC_HXPD_ROBOT_TYPE:
                    BitConverter.GetBytes(swap(_ref.stHexapod.rb)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    BitConverter.GetBytes(swap(_ref.stHexapod.rp)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    BitConverter.GetBytes(swap(_ref.stHexapod.l_max)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    BitConverter.GetBytes(swap(_ref.stHexapod.l_min)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    BitConverter.GetBytes(swap(_ref.stHexapod.hb)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    BitConverter.GetBytes(swap(_ref.stHexapod.hp)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    BitConverter.GetBytes(swap(_ref.stHexapod.alpha_low)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    BitConverter.GetBytes(swap(_ref.stHexapod.alpha_up)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    BitConverter.GetBytes(swap(_ref.stHexapod.gamma_b)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    BitConverter.GetBytes(swap(_ref.stHexapod.gamma_p)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    BitConverter.GetBytes(swap(_ref.stHexapod.beta_b)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    BitConverter.GetBytes(swap(_ref.stHexapod.beta_p)).CopyTo(ret, offset);
                    offset += sizeof(Double);
                    for (int i = 0; i < 16; i++)
                    {
                        for (int j = 0; j < 3; j++)
                        {
                            BitConverter.GetBytes(swap(_ref.stHexapod.sNode[i].ulTrCoef[j])).CopyTo(tempbuff, tempoffset);
                            tempoffset += sizeof(Double);
                        }
                        BitConverter.GetBytes(swap((Int32)_ref.stHexapod.sNode[i].iMcsToAcsFuncID)).CopyTo(tempbuff, tempoffset);
                        tempoffset += sizeof(Int32);
                        BitConverter.GetBytes(swap((Int32)_ref.stHexapod.sNode[i].hNode)).CopyTo(tempbuff, tempoffset);
                        tempoffset += sizeof(Int32);
                        BitConverter.GetBytes(swap((Int32)_ref.stHexapod.sNode[i].eType)).CopyTo(tempbuff, tempoffset);
                        tempoffset = (Int32)((i + 1) * (UInt32)MC_KIN_NODE_DEF.Size());
                    }
                    tempbuff.CopyTo(ret, offset);
                    offset += tempbuff.Length;
                    BitConverter.GetBytes(swap(_ref.stHexapod.iNumAxes)).CopyTo(ret, offset);
                    offset += sizeof(Int32);
                    offset = (int)MC_KIN_REF_UNION.Size() + 8; //kintransformex specific
                    break;
                // Any other kind yields null, so the caller gets no packet at all.
                default:
                    return null;
            }
            // The kind and mode are written as Int32 values right after the union region, at union
            // size plus 8 and union size plus 12.
            BitConverter.GetBytes(swap((Int32)_type)).CopyTo(ret, offset);
            offset += sizeof(Int32);
            BitConverter.GetBytes(swap((Int32)_mode)).CopyTo(ret, offset);
            offset += sizeof(Int32);
            // The execute byte goes at union size plus 16; the last 7 bytes of the array remain
            // zero.
            ret[offset] = _ex;
            return ret;
        }
    }
}
