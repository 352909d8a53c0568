/*
 * Packs and unpacks values in a byte buffer for aux messages. Each typed setter writes Data in its
 * own byte order and sets Length, and GetBytes returns the first Length bytes. BAM24 angles travel
 * in the 24-bit big-endian form, and AuxVer packs major, minor and a two-byte build. Text is
 * refreshed by the indexer and some setters as a hex or version string.
 */
using System;
/* These are utility classes for format conversion of data send or retrieved
 * from different state machines
 */

namespace TalviRen.Hardware.Solvavo {
    public class AuxDataObject {
        private ulong lData;
        /// <summary>
        /// Starts at 0, so GetBytes returns an empty array until a typed setter or AuxData sets it;
        /// the indexer never changes it.
        /// </summary>
        private int Length;

        public string Text;
        /// <summary>
        /// Ten bytes at first; the little-endian and double setters replace it with the 8-byte
        /// array from BitConverter.
        /// </summary>
        private byte[] Data = new byte[10];

        public byte this[int index] {
            get { return Data[index]; }
            set {
                Data[index] = value;
                // Recomputes the first three bytes as little-endian: bytes 01 02 03 give 0x030201.
                lData = Data[0] + Data[1] * 256UL + Data[2] * 65536UL;
                Text = String.Format("[{0:x2}][{1:x2}][{2:x2}] 0x{3:x6}", Data[0], Data[1], Data[2], lData);
            }
        }

        public byte[] GetBytes() {
            byte[] Bytes = new byte[Length];
            // Returns a new array, so later writes to Data do not change it.
            Array.Copy(Data, Bytes, Length);
            return Bytes;
        }

        //path 3,2,1,0: 0xaabbcc = (aa*65536) + (bb*256) + cc
        public UInt64 aBigEndian24 {
            get {
                // Bytes 12 34 56 give 0x123456.
                lData = Data[0]*65536UL+Data[1]*256UL+Data[2];
                return lData;
            }
            set {
                lData = value;
                // The masks drop bits above 24: 0x1ABCDEF stores AB CD EF while lData keeps the
                // full value.
                Data[0] = (byte) ((value & 0xFF0000UL) >> 16);
                Data[1] = (byte) ((value & 0x00FF00UL) >> 8);
                Data[2] = (byte) ( value & 0x0000FFUL);
                Length = 3;
                Text = String.Format("[{0:x2}][{1:x2}][{2:x2}] 0x{3:x6}", Data[0], Data[1], Data[2], lData);
            }
        }

        //path 1,0: 0xaabb = (aa*256) + bb
        public UInt64 aBigEndian16 {
            get {
                lData = Data[0] * 256UL + Data[1];
                return lData;
            }
            set {
                lData = value;
                // 0x1234 is stored as 12 34.
                Data[0] = (byte)((value & 0x00FF00UL) >> 8);
                Data[1] = (byte)(value & 0x0000FFUL);
                Length = 2;
            }
        }
        //path 3,2,1,0: 0xaabbccdd= (dd*16777216)+(cc*65536)+(bb*256)+aa
        public UInt64 aLittleEndian32 {
            get {
                lData = BitConverter.ToUInt64(Data, 0);
                return lData;
            }
            set {
                lData = value;
                // BitConverter gives 8 bytes in the machine's byte order, and Length 4 keeps the
                // first four; on a little-endian machine 0x11223344 goes out as 44 33 22 11.
                Data = BitConverter.GetBytes(value);
                Length = 4;
            }
        }

        public UInt64 aLittleEndian24 {
            get {
                lData = BitConverter.ToUInt64(Data, 0);
                return lData;
            }
            set {
                lData = value;
                Data = BitConverter.GetBytes(value);
                // Same bytes as aLittleEndian32, but GetBytes returns only three.
                Length = 3;
            }
        }

        public double AuxDbl {
            set {
                // Sets Length to 8, the size of a double, so GetBytes returns all of its bytes.
                Data = BitConverter.GetBytes(value);
                Length = 8;
            }
            get { return BitConverter.ToDouble(Data, 0); }
        }

        public sealed class AuxVersionCl {
            public int mMaj;
            public int mMin;
            public int mBld;

            public AuxVersionCl(int Maj, int Min, int Bld) {
                mMaj = Maj;
                mMin = Min;
                mBld = Bld;
            }
        }
        public AuxVersionCl AuxVer {
            // Major, minor and a 16-bit build, as GET_VERSION replies; the setter packs the same.
            get { return new AuxVersionCl(Data[0], Data[1], ((Data[2]*256) +Data[3])); }
            set {
                Data[0] = (byte)value.mMaj;
                Data[1] = (byte)value.mMin;
                // The build is written high byte first, so 300 becomes 01 2C.
                Data[2] = (byte)(value.mBld >> 8);
                Data[3] = (byte)value.mBld;
                Text = String.Format("Version: {0:d}.{1:d}.{2:d}", value.mMaj, value.mMin, value.mBld);
                Length = 4;
            }
        }

        //#####################    BAM24 bit    ####################
        //BAM24 maps the range [0, 2*PI] to the integer range [0, 2^24-1].
        public sealed class Bam24bitCl {
            public UInt64 mBam24Value;
            public double mRadAngle;

            public Bam24bitCl(double RadAngle) {
                // Wraps any angle, negatives included, into [0, 2π): -π/2 becomes 3π/2, which
                // gives BAM 12582912.
                mRadAngle = ((RadAngle % (2*Math.PI)) + 2*Math.PI) % (2*Math.PI);
                mBam24Value = (UInt64) (mRadAngle * 16777216/(2*Math.PI));
            }
            public Bam24bitCl(UInt64 Bam24) {
                // Masks to 24 bits; 8388608 is 2^23, so a value of 8388608 maps to π.
                mBam24Value = Bam24 & 0xFFFFFF;
                mRadAngle = (mBam24Value * Math.PI)/8388608;
            }
        }

        public Bam24bitCl aBam24 {
            get {
                Bam24bitCl Bam = new Bam24bitCl(aBigEndian24);
                Text = String.Format("BAM: {0:6d}, {1:0.00000}", Bam.mBam24Value, Bam.mRadAngle);
                return Bam;
            }
            set {
                // The big-endian setter already sets Length to 3.
                aBigEndian24 = value.mBam24Value;
                Length = 3;
            }
        }

        public void AuxData() {
            // Zeroes the buffer through the little-endian setter, which leaves 8 zero bytes, then
            // sets Length to 4.
            aLittleEndian24 = 0;
            Length = 4;
        }

    }
}
