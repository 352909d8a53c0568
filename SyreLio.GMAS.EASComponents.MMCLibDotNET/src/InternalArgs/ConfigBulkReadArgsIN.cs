/*
 * Builds the outgoing byte frame for the bulk-read configuration command 0x10C9. Callers fill the
 * private ConfigBulkReadArgs holder through the properties and then call DataOut. DataOut lays out
 * a fixed 344-byte buffer: an eight-byte header, the 32 parameter words of the bulk-read union,
 * the configuration value, a 100-entry axis-reference table, the axis count and the preset byte.
 * Every multi-byte value goes through the base class swap before BitConverter writes it. The
 * constructor must run first, because it allocates the axis table that both the AxisRefArray
 * setter and DataOut rely on.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    class ConfigBulkReadArgsIN : SwapInParam
    {
        /// <summary>
        /// Single mutable holder behind every property. It is created in the constructor, so it is
        /// not null once an instance exists.
        /// </summary>
        ConfigBulkReadArgs dataStruct;

        /// <summary>
        /// A class rather than a struct, so property setters can assign straight into its fields,
        /// including members inside uBulkReadParams, through the one shared reference.
        /// </summary>
        private class ConfigBulkReadArgs
        {
            /// <summary>
            /// Source of the 32 parameter words that DataOut writes from offset 8, and of the
            /// preset member reached through PresetValue.
            /// </summary>
            public BulkReadUnion uBulkReadParams;
            /// <summary>
            /// Cast to UInt32 and sent as four bytes at offset 136.
            /// </summary>
            public NC_BULKREAD_CONFIG_ENUM eConfiguration;
            /// <summary>
            /// Allocated with 100 entries by the constructor. DataOut reads exactly 100, so this
            /// array has to keep that length.
            /// </summary>
            public UInt16[] usAxisRefArray;
            /// <summary>
            /// Sent as its own field after the axis table. DataOut does not compare it with how
            /// many AxisRefArray entries are filled in.
            /// </summary>
            public UInt16 usNumberOfAxes;
            /// <summary>
            /// Copied as the single byte at offset 342 of the frame.
            /// </summary>
            public byte ucIsPreset;
        }

        /// <summary>
        /// Written, after swap, into bytes 0–1 of the frame.
        /// </summary>
        public override UInt16 CommandID => 0x10C9;
        /// <summary>
        /// Total frame size including the header. The fields fill 8 + 32×4 + 4 + 100×2 + 2 + 1 =
        /// 343 bytes, so offset 343 stays zero. The header length field carries 344 − 8 = 336.
        /// </summary>
        public Int16 Length => 344;
        /// <summary>
        /// Reads or replaces the whole union at once. BulkReadParameters and DataOut read its
        /// numbered members through this getter.
        /// </summary>
        public BulkReadUnion BulkReadParams { get => dataStruct.uBulkReadParams; set => dataStruct.uBulkReadParams = value; }
        /// <summary>
        /// Reads and writes the eBulkReadPreset member of the union in place inside dataStruct.
        /// </summary>
        public NC_BULKREAD_PRESET_ENUM PresetValue { get => dataStruct.uBulkReadParams.eBulkReadPreset; set => dataStruct.uBulkReadParams.eBulkReadPreset = value; }
        /// <summary>
        /// Presents the 32 numbered union members as an array, with index i mapping to
        /// ulBulkReadParameters i.
        /// </summary>
        public UInt32[] BulkReadParameters
        {
            get
            {
                // Builds a fresh array on every call, so changing its elements does not change
                // dataStruct. To change the values, assign a whole array back through the setter.
                UInt32[] es = new UInt32[32];
                for(int i=0;i<32;i++)
                {
                    // The union members are separate named fields rather than an indexable array,
                    // so a switch maps each index to its field. For example, i = 5 copies
                    // ulBulkReadParameters5 into es[5].
                    switch (i)
                    {
                        case 0: es[i] = BulkReadParams.ulBulkReadParameters0; break;
                        case 1: es[i] = BulkReadParams.ulBulkReadParameters1; break;
                        case 2: es[i] = BulkReadParams.ulBulkReadParameters2; break;
                        case 3: es[i] = BulkReadParams.ulBulkReadParameters3; break;
                        case 4: es[i] = BulkReadParams.ulBulkReadParameters4; break;
                        case 5: es[i] = BulkReadParams.ulBulkReadParameters5; break;
                        case 6: es[i] = BulkReadParams.ulBulkReadParameters6; break;
                        case 7: es[i] = BulkReadParams.ulBulkReadParameters7; break;
                        case 8: es[i] = BulkReadParams.ulBulkReadParameters8; break;
                        case 9: es[i] = BulkReadParams.ulBulkReadParameters9; break;
                        case 10: es[i] = BulkReadParams.ulBulkReadParameters10; break;
                        case 11: es[i] = BulkReadParams.ulBulkReadParameters11; break;
                        case 12: es[i] = BulkReadParams.ulBulkReadParameters12; break;
                        case 13: es[i] = BulkReadParams.ulBulkReadParameters13; break;
                        case 14: es[i] = BulkReadParams.ulBulkReadParameters14; break;
                        case 15: es[i] = BulkReadParams.ulBulkReadParameters15; break;
                        case 16: es[i] = BulkReadParams.ulBulkReadParameters16; break;
                        case 17: es[i] = BulkReadParams.ulBulkReadParameters17; break;
                        case 18: es[i] = BulkReadParams.ulBulkReadParameters18; break;
                        case 19: es[i] = BulkReadParams.ulBulkReadParameters19; break;
                        case 20: es[i] = BulkReadParams.ulBulkReadParameters20; break;
                        case 21: es[i] = BulkReadParams.ulBulkReadParameters21; break;
                        case 22: es[i] = BulkReadParams.ulBulkReadParameters22; break;
                        case 23: es[i] = BulkReadParams.ulBulkReadParameters23; break;
                        case 24: es[i] = BulkReadParams.ulBulkReadParameters24; break;
                        case 25: es[i] = BulkReadParams.ulBulkReadParameters25; break;
                        case 26: es[i] = BulkReadParams.ulBulkReadParameters26; break;
                        case 27: es[i] = BulkReadParams.ulBulkReadParameters27; break;
                        case 28: es[i] = BulkReadParams.ulBulkReadParameters28; break;
                        case 29: es[i] = BulkReadParams.ulBulkReadParameters29; break;
                        case 30: es[i] = BulkReadParams.ulBulkReadParameters30; break;
                        case 31: es[i] = BulkReadParams.ulBulkReadParameters31; break;
                    }
                }
                // Always 32 elements, in the same order DataOut sends them.
                return es;
            }
            set
            {
                // Reads value[0] through value[31]. A null array throws NullReferenceException.
                // Fewer than 32 elements throws IndexOutOfRangeException after the earlier members
                // have already been written. Elements past index 31 are ignored.
                for (int i=0;i<32;i++)
                {
                    switch (i)
                    {
                        case 0: dataStruct.uBulkReadParams.ulBulkReadParameters0 = value[i]; break;
                        case 1: dataStruct.uBulkReadParams.ulBulkReadParameters1 = value[i]; break;
                        case 2: dataStruct.uBulkReadParams.ulBulkReadParameters2 = value[i]; break;
                        case 3: dataStruct.uBulkReadParams.ulBulkReadParameters3 = value[i]; break;
                        case 4: dataStruct.uBulkReadParams.ulBulkReadParameters4 = value[i]; break;
                        case 5: dataStruct.uBulkReadParams.ulBulkReadParameters5 = value[i]; break;
                        case 6: dataStruct.uBulkReadParams.ulBulkReadParameters6 = value[i]; break;
                        case 7: dataStruct.uBulkReadParams.ulBulkReadParameters7 = value[i]; break;
                        case 8: dataStruct.uBulkReadParams.ulBulkReadParameters8 = value[i]; break;
                        case 9: dataStruct.uBulkReadParams.ulBulkReadParameters9 = value[i]; break;
                        case 10: dataStruct.uBulkReadParams.ulBulkReadParameters10 = value[i]; break;
                        case 11: dataStruct.uBulkReadParams.ulBulkReadParameters11 = value[i]; break;
                        case 12: dataStruct.uBulkReadParams.ulBulkReadParameters12 = value[i]; break;
                        case 13: dataStruct.uBulkReadParams.ulBulkReadParameters13 = value[i]; break;
                        case 14: dataStruct.uBulkReadParams.ulBulkReadParameters14 = value[i]; break;
                        case 15: dataStruct.uBulkReadParams.ulBulkReadParameters15 = value[i]; break;
                        case 16: dataStruct.uBulkReadParams.ulBulkReadParameters16 = value[i]; break;
                        case 17: dataStruct.uBulkReadParams.ulBulkReadParameters17 = value[i]; break;
                        case 18: dataStruct.uBulkReadParams.ulBulkReadParameters18 = value[i]; break;
                        case 19: dataStruct.uBulkReadParams.ulBulkReadParameters19 = value[i]; break;
                        case 20: dataStruct.uBulkReadParams.ulBulkReadParameters20 = value[i]; break;
                        case 21: dataStruct.uBulkReadParams.ulBulkReadParameters21 = value[i]; break;
                        case 22: dataStruct.uBulkReadParams.ulBulkReadParameters22 = value[i]; break;
                        case 23: dataStruct.uBulkReadParams.ulBulkReadParameters23 = value[i]; break;
                        case 24: dataStruct.uBulkReadParams.ulBulkReadParameters24 = value[i]; break;
                        case 25: dataStruct.uBulkReadParams.ulBulkReadParameters25 = value[i]; break;
                        case 26: dataStruct.uBulkReadParams.ulBulkReadParameters26 = value[i]; break;
                        case 27: dataStruct.uBulkReadParams.ulBulkReadParameters27 = value[i]; break;
                        case 28: dataStruct.uBulkReadParams.ulBulkReadParameters28 = value[i]; break;
                        case 29: dataStruct.uBulkReadParams.ulBulkReadParameters29 = value[i]; break;
                        case 30: dataStruct.uBulkReadParams.ulBulkReadParameters30 = value[i]; break;
                        case 31: dataStruct.uBulkReadParams.ulBulkReadParameters31 = value[i]; break;
                    }
                }
            }
        }
        public NC_BULKREAD_CONFIG_ENUM Configuration { get => dataStruct.eConfiguration; set => dataStruct.eConfiguration = value; }
        /// <summary>
        /// The getter hands out the internal array itself, so editing its elements changes what
        /// DataOut sends. The setter copies into that fixed 100-entry array instead of replacing
        /// it. A shorter array overwrites only the leading entries and leaves the rest unchanged, a
        /// longer one makes CopyTo throw, and null throws.
        /// </summary>
        public UInt16[] AxisRefArray { get => dataStruct.usAxisRefArray; set => value.CopyTo(dataStruct.usAxisRefArray, 0); }
        public UInt16 NumberOfAxes { get => dataStruct.usNumberOfAxes; set => dataStruct.usNumberOfAxes = value; }
        /// <summary>
        /// Sent unswapped as one byte, since a single byte has no byte order.
        /// </summary>
        public byte Preset { get => dataStruct.ucIsPreset; set => dataStruct.ucIsPreset = value; }

        /// <summary>
        /// Allocates the holder and the 100-entry axis table. The other fields are left at their
        /// default values until the properties set them.
        /// </summary>
        public ConfigBulkReadArgsIN()
        {
            dataStruct = new ConfigBulkReadArgs();
            dataStruct.usAxisRefArray = new UInt16[100];
        }
        /// <summary>
        /// Serializes the current field values into a new 344-byte array, writing each field at a
        /// running offset that starts right after the header.
        /// </summary>
        public override byte[] DataOut()
        {
            // The header takes the swapped command ID at offset 0 and the swapped payload length
            // 336 at offset 4. Bytes 2–3 and 6–7 are left zero.
            ushort swapedCommnadId = (ushort)(swap(this.CommandID));
            Int16 length = (Int16)(swap((Int16)(this.Length - 8)));
            byte[] outData = new byte[this.Length];
            BitConverter.GetBytes(swapedCommnadId).CopyTo(outData, 0);
            BitConverter.GetBytes(length).CopyTo(outData, 4);
            // The payload starts directly after the eight-byte header.
            int buffAddress = 8;
            // The 32 parameter words take four bytes each at offsets 8 through 135. The switch
            // again maps the index to a named union member; for example, i = 2 writes
            // ulBulkReadParameters2 at 8 + 2×4 = 16.
            for(int i=0;i<32;i++)
            {
                switch (i)
                {
                    case 0:  BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters0)).CopyTo(outData, buffAddress); break;
                    case 1:  BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters1)).CopyTo(outData, buffAddress); break;
                    case 2:  BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters2)).CopyTo(outData, buffAddress); break;
                    case 3:  BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters3)).CopyTo(outData, buffAddress); break;
                    case 4:  BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters4)).CopyTo(outData, buffAddress); break;
                    case 5:  BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters5)).CopyTo(outData, buffAddress); break;
                    case 6:  BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters6)).CopyTo(outData, buffAddress); break;
                    case 7:  BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters7)).CopyTo(outData, buffAddress); break;
                    case 8:  BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters8)).CopyTo(outData, buffAddress); break;
                    case 9:  BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters9)).CopyTo(outData, buffAddress); break;
                    case 10: BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters10)).CopyTo(outData, buffAddress); break;
                    case 11: BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters11)).CopyTo(outData, buffAddress); break;
                    case 12: BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters12)).CopyTo(outData, buffAddress); break;
                    case 13: BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters13)).CopyTo(outData, buffAddress); break;
                    case 14: BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters14)).CopyTo(outData, buffAddress); break;
                    case 15: BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters15)).CopyTo(outData, buffAddress); break;
                    case 16: BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters16)).CopyTo(outData, buffAddress); break;
                    case 17: BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters17)).CopyTo(outData, buffAddress); break;
                    case 18: BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters18)).CopyTo(outData, buffAddress); break;
                    case 19: BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters19)).CopyTo(outData, buffAddress); break;
                    case 20: BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters20)).CopyTo(outData, buffAddress); break;
                    case 21: BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters21)).CopyTo(outData, buffAddress); break;
                    case 22: BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters22)).CopyTo(outData, buffAddress); break;
                    case 23: BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters23)).CopyTo(outData, buffAddress); break;
                    case 24: BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters24)).CopyTo(outData, buffAddress); break;
                    case 25: BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters25)).CopyTo(outData, buffAddress); break;
                    case 26: BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters26)).CopyTo(outData, buffAddress); break;
                    case 27: BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters27)).CopyTo(outData, buffAddress); break;
                    case 28: BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters28)).CopyTo(outData, buffAddress); break;
                    case 29: BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters29)).CopyTo(outData, buffAddress); break;
                    case 30: BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters30)).CopyTo(outData, buffAddress); break;
                    case 31: BitConverter.GetBytes(swap(BulkReadParams.ulBulkReadParameters31)).CopyTo(outData, buffAddress); break;
                }
                // The offset advances after every case, so each word keeps its slot in index
                // order.
                buffAddress += 4;
            }
            // The configuration is written at offset 136, immediately after the last parameter
            // word at 132–135.
            BitConverter.GetBytes(swap((UInt32)this.Configuration)).CopyTo(outData, buffAddress);
            buffAddress += 4;
            // All 100 axis entries are written, two bytes each, at offsets 140 to 339, whatever
            // NumberOfAxes says.
            for(int i=0;i<100;i++)
            {
                BitConverter.GetBytes(swap(this.AxisRefArray[i])).CopyTo(outData, buffAddress);
                buffAddress += 2;
            }
            // The axis count goes at offset 340.
            BitConverter.GetBytes(swap(this.NumberOfAxes)).CopyTo(outData, buffAddress);
            buffAddress += 2;
            // The preset byte lands at offset 342, which leaves the final byte at 343 as zero.
            outData[buffAddress] = this.Preset;

            return outData;
        }
    }
}
