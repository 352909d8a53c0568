/*
 * Keeps a set of PI variable entries for one bulk-read buffer of a connection, registers that set
 * with the controller, and unpacks each bulk-read reply into per-entry values. AddEntry,
 * AddEntries, RemoveEntry and RemoveAllEntries change the keyed entry set and raise a flag. When
 * that flag is set, Upload first calls Config to send the entry list again, then performs the read
 * and walks the reply in the dictionary's order, taking one slot per entry. GetEntry returns the
 * value parsed by the last Upload, and MMCPIBulkReadParameter pairs each entry's variable info,
 * fetched from the node at add time, with that value.
 */
using SyreLio.GMAS.EASComponents.MMCLibDotNET;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DraleLix.GMAS.MMCLibDotNET
{
    public class MMCPIBulkRead : IMMCPIBulkRead
    {
        /// <summary>
        /// Upper bound on stored entries; when the set is smaller than this, Config appends one
        /// empty-direction entry after the real ones.
        /// </summary>
        private const int MAX_ENTRIES_TO_READ = 175;

        private int _handle;
        private NC_BULKREAD_CONFIG_PI_ENUM _bufferNum;
        /// <summary>
        /// Starts true so the first Upload configures the buffer; every add or remove sets it
        /// again, which keeps the order sent to the controller in step with the order Upload walks
        /// _entries.
        /// </summary>
        private bool _isConfigNeeded = true;
        /// <summary>
        /// Keyed by the entry struct itself, so an entry equal to a stored one counts as a
        /// duplicate; the key order is also the slot order Upload expects in the reply.
        /// </summary>
        private Dictionary<PI_BULKREAD_ENTRY, MMCPIBulkReadParameter> _entries = new Dictionary<PI_BULKREAD_ENTRY, MMCPIBulkReadParameter>();

        public MMCPIBulkRead(int handle, NC_BULKREAD_CONFIG_PI_ENUM bufferNum)
        {
            _handle = handle;
            _bufferNum = bufferNum;
        }

        /// <summary>
        /// Sends the current keys to the controller as this buffer's entry list, and reports an
        /// empty set through MMCException.Throw. With 3 entries the array sent holds 4 items, the
        /// last marked ePI_VAR_DIR_EMPTY; with exactly 175 entries no marker is added.
        /// </summary>
        private void Config()
        {
            var indexes = new List<PI_BULKREAD_ENTRY>(_entries.Keys);


            if (indexes.Count == 0)
            {
                MMCException.Throw(this._handle, "No entries to read", 0, null, string.Empty, 0, LibraryErrors.MMC_LIB_PIBULKREAD, MMCErrors.NC_OK, 0, null, null);
            }


            if (indexes.Count < MAX_ENTRIES_TO_READ)
            {
                indexes.Add(new PI_BULKREAD_ENTRY() { eDirection = (byte)PIVarDirection.ePI_VAR_DIR_EMPTY });
            }

            MMCConnection.ConfigPIBulkRead(_handle, _bufferNum, indexes.ToArray());

            // Cleared only after the controller call, so if that call throws the flag stays set
            // and the next Upload configures again.
            _isConfigNeeded = false;
        }

        /// <summary>
        /// Checks the node, then the size limit, then duplicates, and only then asks the node for
        /// the variable's info by the entry's index and direction before storing it and marking the
        /// buffer for reconfiguration.
        /// </summary>
        public void AddEntry(IMMCNode node, PI_BULKREAD_ENTRY entry)
        {

            if (node == null)
            {
                MMCException.Throw(this._handle, "Invalid input parameter", 0, null, string.Empty, 0, LibraryErrors.MMC_LIB_PIBULKREAD, MMCErrors.NC_OK, 0, null, null);
            }
            if (_entries.Count >= MAX_ENTRIES_TO_READ)
            {
                MMCException.Throw(this._handle, "Reached the maximum elements supported", 0, null, string.Empty, 0, LibraryErrors.MMC_LIB_PIBULKREAD, MMCErrors.NC_OK, 0, null, null);
            }
            else if (_entries.ContainsKey(entry))
            {
                MMCException.Throw(this._handle, "The entry is already exist", 0, null, string.Empty, 0, LibraryErrors.MMC_LIB_PIBULKREAD, MMCErrors.NC_OK, 0, null, null);
            }
            else
            {
                NC_PI_ENTRY info = new NC_PI_ENTRY();
                node.GetPIVarInfo(entry.usIndex, (PIVarDirection)entry.eDirection, ref info);
                _entries.Add(entry, new MMCPIBulkReadParameter(info, entry));
                _isConfigNeeded = true;
            }
        }

        /// <summary>
        /// Adds one entry at a time through AddEntry, so if one throws partway, the entries added
        /// before it remain in the set.
        /// </summary>
        public void AddEntries(IMMCNode node, IEnumerable<PI_BULKREAD_ENTRY> entries)
        {
            if (node == null || entries == null)
            {
                MMCException.Throw(this._handle, "Invalid input parameter", 0, null, string.Empty, 0, LibraryErrors.MMC_LIB_PIBULKREAD, MMCErrors.NC_OK, 0, null, null);
            }
            foreach (PI_BULKREAD_ENTRY e in entries)
            {
                AddEntry(node, e);
            }
        }

        /// <summary>
        /// Removes the entry from the buffer
        /// </summary>
        /// <param name="entry">Entry to remove</param>
        public void RemoveEntry(PI_BULKREAD_ENTRY entry)
        {
            if (_entries.ContainsKey(entry))
            {
                _entries.Remove(entry);
                _isConfigNeeded = true;
            }
            else
            {
                MMCException.Throw(this._handle, "The entry is not exist", 0, null, string.Empty, 0, LibraryErrors.MMC_LIB_PIBULKREAD, MMCErrors.NC_OK, 0, null, null);
            }
        }

        /// <summary>
        /// Removes all stored entries
        /// </summary>
        public void RemoveAllEntries()
        {
            _isConfigNeeded = true;
            _entries.Clear();
        }

        /// <summary>
        /// Get the stored value of a given entry
        /// </summary>
        /// <param name="entry">Entry to get value for</param>
        /// <param name="value">Value </param>
        public void GetEntry(PI_BULKREAD_ENTRY entry, out object value)
        {
            if (_entries.ContainsKey(entry))
            {
                value = _entries[entry].Value;
            }
            else
            {
                value = null;
                MMCException.Throw(this._handle, "The entry is not exist", 0, null, string.Empty, 0, LibraryErrors.MMC_LIB_PIBULKREAD, MMCErrors.NC_OK, 0, null, null);
            }
        }

        /// <summary>
        /// Reverses the array in place to flip a slot's byte order: {1,2,3,4} becomes {4,3,2,1},
        /// and the middle byte of an odd-length array stays put.
        /// </summary>
        private void Swap(byte[] arr)
        {
            for (int i = 0; i < arr.Length / 2; ++i)
            {
                byte temp = arr[i];
                arr[i] = arr[arr.Length - i - 1];
                arr[arr.Length - i - 1] = temp;
            }
        }

        /// <summary>
        /// Gives the CLR type whose marshaled size Upload uses as the slot length for a variable
        /// type; unknown type codes fall back to bool.
        /// </summary>
        private Type GetPIType(PI_VAR_TYPES type)
        {
            switch (type)
            {
                case PI_VAR_TYPES.ePI_BOOL: return typeof(bool);
                case PI_VAR_TYPES.ePI_SIGNED_CHAR: return typeof(sbyte);
                case PI_VAR_TYPES.ePI_UNSIGNED_CHAR: return typeof(byte);
                case PI_VAR_TYPES.ePI_SIGNED_SHORT: return typeof(short);
                case PI_VAR_TYPES.ePI_UNSIGNED_SHORT: return typeof(ushort);
                case PI_VAR_TYPES.ePI_SIGNED_INT: return typeof(int);
                case PI_VAR_TYPES.ePI_UNSIGNED_INT: return typeof(uint);
                case PI_VAR_TYPES.ePI_SIGNED_LONG_LONG: return typeof(long);
                case PI_VAR_TYPES.ePI_UNSIGNED_LONG_LONG: return typeof(ulong);
                case PI_VAR_TYPES.ePI_FLOAT: return typeof(float);
                case PI_VAR_TYPES.ePI_DOUBLE: return typeof(double);
                // Bitwise variables map to IntPtr, whose marshaled size is pointer sized, so such
                // entries take 4 or 8 bytes depending on the process.
                case PI_VAR_TYPES.ePI_BITWISE: return typeof(IntPtr);
                default: return typeof(bool);
            }
        }

        /// <summary>
        /// Turns one slot into a typed value read from index 0; a conversion failure or an unlisted
        /// type, bitwise included, returns the raw slot bytes instead.
        /// </summary>
        private object ParsePIValue(PI_VAR_TYPES type, byte[] arr, int piOffset = 0)
        {
            try
            {
                switch (type)
                {
                    // Booleans take one bit from the slot's first byte only: a bit offset of 11
                    // gives index 3, the bit worth 8 in arr[0], since BitArray numbers bits from
                    // the least significant bit of each byte.
                    case PI_VAR_TYPES.ePI_BOOL: return new BitArray(arr)[piOffset % 8];
                    case PI_VAR_TYPES.ePI_SIGNED_CHAR: return unchecked((sbyte)arr[0]);
                    case PI_VAR_TYPES.ePI_UNSIGNED_CHAR: return arr[0];
                    case PI_VAR_TYPES.ePI_SIGNED_SHORT: return BitConverter.ToInt16(arr, 0);
                    case PI_VAR_TYPES.ePI_UNSIGNED_SHORT: return BitConverter.ToUInt16(arr, 0);
                    case PI_VAR_TYPES.ePI_SIGNED_INT: return BitConverter.ToInt32(arr, 0);
                    case PI_VAR_TYPES.ePI_UNSIGNED_INT: return BitConverter.ToUInt32(arr, 0);
                    case PI_VAR_TYPES.ePI_SIGNED_LONG_LONG: return BitConverter.ToInt64(arr, 0);
                    case PI_VAR_TYPES.ePI_UNSIGNED_LONG_LONG: return BitConverter.ToUInt64(arr, 0);
                    case PI_VAR_TYPES.ePI_FLOAT: return BitConverter.ToSingle(arr, 0);
                    case PI_VAR_TYPES.ePI_DOUBLE: return BitConverter.ToDouble(arr, 0);
                    default: return arr;
                }
            }
            catch (Exception)
            {
                return arr;
            }
        }

        /// <summary>
        /// Reconfigures when the entry set has changed, reads the whole buffer in one call, then
        /// cuts the reply into consecutive slots in _entries order.
        /// </summary>
        public void Upload()
        {
            if (_isConfigNeeded)
            {
                Config();
            }

            byte[] data;
            MMCConnection.PerformPIBulkRead(_handle, _bufferNum, out data);

            int pointer = 0;
            foreach (var entry in _entries.Values)
            {
                // Each slot is the marshaled size of the mapped type, raised to at least 4 bytes.
                // Marshal.SizeOf gives 4 for bool. For entries of byte, double and int in that
                // order, the slots start at 0, 4 and 12, and 16 bytes of the reply are used.
                int length = Marshal.SizeOf(this.GetPIType((PI_VAR_TYPES)entry.Info.ucVarType));
                if (length < 4)
                {
                    length = 4;
                }
                byte[] entryData = new byte[length];
                //Copy data out
                for (int i = 0; i < length; i++)
                {
                    entryData[i] = data[pointer + i];
                }

                // The whole padded slot is reversed, not just the value's own bytes, so after the
                // swap index 0 holds what was the slot's last byte, and ParsePIValue reads from
                // index 0.
                if(MMCConnection.IsBigEndianConnetion(_handle))
                {
                    this.Swap(entryData);
                }

                // The bit offset is passed for every type, but only the bool case uses it.
                entry.Value = ParsePIValue((PI_VAR_TYPES)entry.Info.ucVarType, entryData, (int)entry.Info.uiBitOffset);

                //Advance pointer
                pointer += length;
            }
        }
    }

    /// <summary>
    /// Holds information and value of PI variable
    /// </summary>
    internal class MMCPIBulkReadParameter
    {
        /// <summary>
        /// Contains information of a PI variable
        /// </summary>
        public NC_PI_ENTRY Info
        {
            get;
            private set;
        }

        /// <summary>
        /// Value of the variable
        /// </summary>
        public object Value
        {
            get;
            internal set;
        }

        /// <summary>
        /// Creates an instance of the param
        /// </summary>
        /// <param name="info">Parameter information</param>
        public MMCPIBulkReadParameter(NC_PI_ENTRY info, object value)
        {
            Info = info;
            // AddEntry passes the bulk-read entry itself as value, so before the first Upload,
            // Value and GetEntry return that entry rather than a reading.
            Value = value;
        }
    }
}
