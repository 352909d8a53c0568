/*
 * Serializes a path-selection request carrying a coordinate system, a 100-byte path buffer and an
 * execute flag. SetPath fills the buffer, and DataOut lays out the header, coordinate system, path
 * and flag at fixed offsets.
 */
using System;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class PathSelectArgsIN : SwapInParam
    {
        private byte[] path = new Byte[100];

        MC_COORD_SYSTEM_ENUM eCoordSystem;

        byte exec;

        public override UInt16 CommandID
        {
            get
            {
                return 8348;
            }
        }

        public Int16 Length
        {
            get
            {
                // 4 bytes of coordinate system + 100 path bytes + 1 flag + 8 header bytes + 3
                // trailing bytes = 116; the header's length field carries 108.
                return (Int16)(4 + path.Length + 1 + 8 + 3);
            }
        }


        public MC_COORD_SYSTEM_ENUM CoordSystem
        {
            get { return eCoordSystem; }
            set { eCoordSystem = value; }
        }


        public byte Exec
        {
            get { return exec; }
            set { exec = value; }
        }

        public void SetPath(Byte[] arr)
        {
            // Clearing first means a shorter array leaves the rest zero instead of keeping bytes
            // from an earlier path; an array longer than 100 bytes makes CopyTo throw.
            Array.Clear(path, 0, path.Length);
            arr.CopyTo(path, 0);
        }

        public override byte[] DataOut()
        {
            int readAddr = 8;
            UInt16 CommandID = swap(this.CommandID);
            Int16 Length = swap((Int16)(this.Length - 8));
            UInt16 AxisReference = swap(this.AxisReference);
            int coordsys = swap((int)CoordSystem);
            Byte[] ret = new Byte[this.Length];
            ret.Initialize();
            BitConverter.GetBytes(CommandID).CopyTo(ret, 0);
            BitConverter.GetBytes(Length).CopyTo(ret, 4);
            BitConverter.GetBytes(AxisReference).CopyTo(ret, 6);
            BitConverter.GetBytes(coordsys).CopyTo(ret, readAddr);
            readAddr += 4;

            // The path bytes occupy 12–111 unswapped; Exec follows at 112 and bytes 113–115 remain
            // zero.
            path.CopyTo(ret, readAddr);

            readAddr += path.Length;
            ret[readAddr] = Exec;
            return ret;
        }
    }
}
