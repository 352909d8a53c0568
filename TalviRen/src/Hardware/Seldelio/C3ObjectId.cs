/*
 * Identifies an object by a 16-bit index and an 8-bit subindex. The index is stored as separate
 * high and low bytes, so an ID can be built from an "index.subindex" string, from numbers, or from
 * raw packet bytes. IDs are compared and hashed by value.
 */
using System;

namespace TalviRen.Hardware.Seldelio {
    public class C3ObjectId {
        public C3ObjectId(string idString) {
            // "1234.5" gives Index 1234 and Subindex 5, while "1234" gives Subindex 0. A
            // non-numeric or out-of-range part makes Parse throw.
            string[] parts = idString.Split('.');
            this.Index = ushort.Parse(parts[0]);
            if (parts.Length < 2) {
                this.Subindex = 0;
            } else {
                this.Subindex = byte.Parse(parts[1]);
            }
        }

        public C3ObjectId(ushort index, byte subindex) {
            this.Index = index;
            this.Subindex = subindex;
        }

        public C3ObjectId(byte indexHi, byte indexLo, byte subindex) {
            this.IndexHi = indexHi;
            this.IndexLo = indexLo;
            this.Subindex = subindex;
        }

        /// <summary>
        /// Unlike the 3-byte form that packets use, this widens both numbers to I24. Index 0x1234
        /// with subindex 5 becomes 00 12 34 00 00 05.
        /// </summary>
        public byte[] ToBytes() {
            byte[] bytes = new byte[6];

            // Index must be represented as I24.
            byte[] indexBytes = C3Packet.I24ToBytes(Index);
            byte[] subindexBytes = C3Packet.I24ToBytes(Subindex);
            bytes[0] = indexBytes[0];
            bytes[1] = indexBytes[1];
            bytes[2] = indexBytes[2];
            bytes[3] = subindexBytes[0];
            bytes[4] = subindexBytes[1];
            bytes[5] = subindexBytes[2];
            return bytes;
        }

        public byte IndexHi {
            get;
            set;
        }

        public byte IndexLo {
            get;
            set;
        }

        public byte Subindex {
            get;
            set;
        }

        /// <summary>
        /// Index is not stored on its own; it is composed from IndexHi and IndexLo, so setting
        /// either byte changes Index.
        /// </summary>
        public ushort Index {
            get {
                return (ushort)((IndexHi << 8) | (IndexLo & 0xFF));
            }
            set {
                IndexHi = (byte)(value >> 8);
                IndexLo = (byte)(value & 0xFF);
            }
        }

        public override string ToString() {
            return String.Format("{0}.{1}", Index, Subindex);
        }

        /// <summary>
        /// Shifting the 16-bit index above the 8-bit subindex gives each pair a distinct hash,
        /// consistent with Equals.
        /// </summary>
        public override int GetHashCode() {
            return (Index << 16 | Subindex);
        }

        public override bool Equals(object obj) {
            C3ObjectId other = obj as C3ObjectId;
            if (other == null) {
                return false;
            }
            return this.Index == other.Index && this.Subindex == other.Subindex;
        }
    }
}
