/*
 * Provides a lookup table from 16-bit AL status codes to text descriptions. Init fills the shared
 * static table once, and Get looks codes up in it. For codes that are not listed, Get returns a
 * freshly built UNKNOWN entry, so callers always receive a non-null object. Init must run before
 * Get, because All stays null until then.
 */
using System;
using System.Collections.Generic;

namespace TalviRen.Hardware.TalsaRen
{
    /// <summary>
    /// Holds one code with its description; ToString prints the code as four hex digits, for
    /// example 0x001A: Synchronization error.
    /// </summary>
    public class TalsaRenALStatusCode
    {
        public ushort Code;
        public string Description;
        public TalsaRenALStatusCode(ushort code, string description)
        {
            Code = code;
            Description = description;
        }
        public override string ToString()
        {
            return string.Format("0x{0:X4}: {1}", Code, Description);
        }
    }
    public class TalsaRenALStatusCodes
    {
        public static void Init()
        {
            // A second call returns at once, so the table is built only one time and its entries
            // are not added twice.
            if (All != null)
            {
                return;
            }

            // Entries are added below in ascending code order.
            All = new Datastruct.OrderedDictionary<ushort, TalsaRenALStatusCode>();
            Add(0x00, "No error");
            Add(0x01, "Unspecified error");
            Add(0x02, "No Memory");
            Add(0x03, "Invalid Device Setup");
            Add(0x05, "Reserved due to compatibility reasons");
            Add(0x11, "Invalid requested state change");
            Add(0x12, "Unknown requested state");
            Add(0x13, "Bootstrap not supported");
            Add(0x14, "No valid firmware");
            Add(0x15, "Invalid mailbox configuration");
            Add(0x16, "Invalid mailbox configuration");
            Add(0x17, "Invalid sync manager configuration");
            Add(0x18, "No valid inputs available");
            Add(0x19, "No valid outputs");
            Add(0x1A, "Synchronization error");
            Add(0x1B, "Sync manager watchdog");
            Add(0x1C, "Invalid Sync Manager Types");
            Add(0x1D, "Invalid Output Configuration");
            Add(0x1E, "Invalid Input Configuration");
            Add(0x1F, "Invalid Watchdog Configuration");
            Add(0x20, "Slave needs cold start");
            Add(0x21, "Slave needs INIT");
            Add(0x22, "Slave needs PREOP");
            Add(0x23, "Slave needs SAFEOP");
            Add(0x24, "Invalid Input Mapping");
            Add(0x25, "Invalid Output Mapping");
            Add(0x26, "Inconsistent Settings");
            Add(0x27, "FreeRun not supported");
            Add(0x28, "SyncMode not supported");
            Add(0x29, "FreeRun needs 3Buffer Mode");
            Add(0x2A, "Background Watchdog");
            Add(0x2B, "No Valid Inputs and Outputs");
            Add(0x2C, "Fatal Sync Error");
            Add(0x2D, "No Sync Error");
            Add(0x30, "Invalid DC SYNC Configuration");
            Add(0x31, "Invalid DC Latch Configuration");
            Add(0x32, "PLL Error");
            Add(0x33, "DC Sync IO Error");
            Add(0x34, "DC Sync Timeout Error");
            Add(0x35, "DC Invalid Sync Cycle Time");
            Add(0x36, "DC Sync0 Cycle Time");
            Add(0x37, "DC Sync1 Cycle Time");
            Add(0x41, "MBX_AOE");
            Add(0x42, "MBX_EOE");
            Add(0x43, "MBX_COE");
            Add(0x44, "MBX_FOE");
            Add(0x45, "MBX_SOE");
            Add(0x4F, "MBX_VOE");
            Add(0x50, "EEPROM no access");
            Add(0x51, "EEPOM Error");
            Add(0x60, "Slave restarted locally");
            Add(0x61, "Device identification value updated");
            Add(0xF0, "Application controller available");
        }

        /// <summary>
        /// Null until Init runs; the setter is private, so only Init can create the table.
        /// </summary>
        public static Datastruct.OrderedDictionary<ushort, TalsaRenALStatusCode> All { get; private set; }
        /// <summary>
        /// Returns the new entry, though every caller in Init ignores it.
        /// </summary>
        static TalsaRenALStatusCode Add(ushort code, string description)
        {
            TalsaRenALStatusCode c = new TalsaRenALStatusCode(code, description);
            All.Add(code, c);
            return c;
        }
        public static TalsaRenALStatusCode Get(ushort code)
        {
            {
				// A known code returns the shared table entry, so each lookup of it returns the
				// same instance.
				if (All.TryGetValue(code, out TalsaRenALStatusCode value))
				{
					return value;
				}

				// An unlisted code gets a new entry on each call; 0x0042 is listed and never
				// reaches here, but 0x0004 gives UNKNOWN 0x0004.
				return new TalsaRenALStatusCode(code, string.Format("UNKNOWN 0x{0:X4}", code));
			}
        }
    }
}
