/*
 * Builds the outgoing byte frame for a command with code 0x204F that takes a node handle and a
 * group identifier. Both values live in a packed private struct, and the struct's marshaled size
 * sets the frame length. DataOut passes the command code, payload length, inherited AxisReference
 * and both fields through the inherited swap helper, then copies the bytes to fixed offsets after
 * an 8-byte header.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class AddAxisToGroupArgsIN : SwapInParam
    {
        /// <summary>
        /// Pack = 1 removes padding, so Marshal.SizeOf gives exactly the sum of the field sizes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct AddAxisToGroup
        {
            public UInt32 hNode;
            public NC_IDENT_IN_GROUP_ENUM IdentInGroup;

        }

        /// <summary>
        /// Backing store for both public properties. Length is derived from its marshaled size, so
        /// a field added here grows the frame, and DataOut must also write it.
        /// </summary>
        AddAxisToGroup dataStruct;

        public override UInt16 CommandID
        {
            get { return 0x204F; }
        }

        public Int16 Length
        {
            // This is the marshaled struct size plus the 8-byte header. With a 4-byte hNode and a
            // 4-byte enum, the struct is 8 bytes and Length is 16, which matches the last
            // four-byte write at offset 12.
            get { return (Int16)(System.Runtime.InteropServices.Marshal.SizeOf(dataStruct) + 8); }
        }

        public UInt32 NodeHandle
        {
            get { return dataStruct.hNode; }
            set { dataStruct.hNode = value; }
        }

        public NC_IDENT_IN_GROUP_ENUM IdentInGroup
        {
            get { return (dataStruct.IdentInGroup); }
            set { dataStruct.IdentInGroup = value; }
        }

        public AddAxisToGroupArgsIN()
            : base()
        {
            dataStruct = new AddAxisToGroup();
        }

        public override Byte[] DataOut()
        {
            UInt16 command = this.swap(this.CommandID);
            // license carries the payload length, Length minus the header. Bytes 2 and 3 are never
            // written and stay zero.
            Int16 license = this.swap((Int16)(this.Length - 8));
            UInt16 AxisRef = this.swap(this.AxisReference);
            UInt32 ulNodeHandle = this.swap(NodeHandle);
            // The group identifier is cast to Int32, so it takes four bytes in the frame.
            Int32 ulNC_IDENT_IN_GROUP_ENUM = this.swap((Int32)IdentInGroup);

            Byte[] outBuffer = new Byte[this.Length];

            BitConverter.GetBytes(command).CopyTo(outBuffer, 0);
            BitConverter.GetBytes(license).CopyTo(outBuffer, 4);
            BitConverter.GetBytes(AxisRef).CopyTo(outBuffer, 6);
            BitConverter.GetBytes(ulNodeHandle).CopyTo(outBuffer, 8);
            BitConverter.GetBytes(ulNC_IDENT_IN_GROUP_ENUM).CopyTo(outBuffer, 12);

            return outBuffer;
        }
    }
}
