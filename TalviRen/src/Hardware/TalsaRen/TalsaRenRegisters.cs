/*
 * Builds a static table of EtherCAT controller registers, each with an address, a value type, an
 * access mode and descriptive text. Init fills All through Add, which creates each
 * TalsaRenRegister, appends it and returns it so the most-used registers can also be kept in named
 * static fields. Those fields and All stay null until Init has run, so Init must be called before
 * any of them is read; later calls to Init return at once. As written, the calls add registers in
 * strictly ascending address order.
 */
using System;
using System.Collections.Generic;

namespace TalviRen.Hardware.TalsaRen
{
    /// <summary>
    /// From http://download.beckhoff.com/download/Document/io/ethercat-development-products/et1100_et1200_external_rapid_prototyping_board_hardware_manual_v3.0bv2.3_1.pdf
    /// Section 7.5: ESC register tables
    /// </summary>
    public class TalsaRenRegisters
    {
        /// <summary>
        /// Named shortcuts into All, assigned by Init from the return value of Add, so each refers
        /// to the same object that sits in All.
        /// </summary>
        static public TalsaRenRegister ConfiguredAddress;             //Note: avoid register base address 0x0010 because the TwinCAT config software hard-codes address 0x0010
        static public TalsaRenRegister ConfiguredAlias;

        /// <summary>
        /// Data-link and application-layer control and status registers from 0x0100 to 0x0130.
        /// </summary>
        public static TalsaRenRegister DLControl;
        public static TalsaRenRegister PhysicalReadWriteOffset;
        public static TalsaRenRegister DLStatus;
        public static TalsaRenRegister ALControl;
        public static TalsaRenRegister ALStatus;

        public static TalsaRenRegister ALStatusCode;
        public static TalsaRenRegister RunLedOverride;
        public static TalsaRenRegister ErrLedOveride;
        /// <summary>
        /// Only ports 0 and 1 get named fields for the RX error and lost-link counters; ports 2 and
        /// 3 exist in All only.
        /// </summary>
        public static TalsaRenRegister RxErrorCounter0;
        public static TalsaRenRegister RxErrorCounter1;

        public static TalsaRenRegister LostLinkCounter0;
        public static TalsaRenRegister LostLinkCounter1;
        /// <summary>
        /// WatchdogDivider sets the increment that WatchdogTimePDI and WatchdogTimeSM count in, so
        /// changing the divider rescales both timeouts.
        /// </summary>
        public static TalsaRenRegister WatchdogDivider;
        public static TalsaRenRegister WatchdogTimePDI;
        public static TalsaRenRegister WatchdogTimeSM;

        /// <summary>
        /// Read-back side of the watchdog: a status bit and two byte counters of increments since
        /// the last access.
        /// </summary>
        public static TalsaRenRegister WatchdogStatusSM;
        public static TalsaRenRegister WatchdogCounterSM;
        public static TalsaRenRegister WatchdogCounterPDI;
        public static TalsaRenRegister PhysicalLink0;
        public static TalsaRenRegister PhysicalLink1;

        /// <summary>
        /// Fields of the first FMMU channel only, packed from 0x0600: 4-byte logical start, 2-byte
        /// length, start and stop bit bytes, 2-byte physical start, then physical start bit, type
        /// and activate bytes at 0x060A to 0x060C.
        /// </summary>
        public static TalsaRenRegister FMMULogicalStartAddress0;
        public static TalsaRenRegister FMMULength0;
        public static TalsaRenRegister FMMUStartBit0;
        public static TalsaRenRegister FMMUStopBit0;
        public static TalsaRenRegister FMMUPhysicalStartAddress0;

        public static TalsaRenRegister FMMUPhysicalStartBit0;
        public static TalsaRenRegister FMMUType0;
        public static TalsaRenRegister FMMUActivate0;

        /// <summary>
        /// Per-port receive-time registers, four bytes apart from 0x0900 to 0x090C.
        /// </summary>
        public static TalsaRenRegister ReceiveTimePort0;
        public static TalsaRenRegister ReceiveTimePort1;
        public static TalsaRenRegister ReceiveTimePort2;
        public static TalsaRenRegister ReceiveTimePort3;

        /// <summary>
        /// Distributed-clock time registers; the 64-bit ones sit eight bytes apart from 0x0910,
        /// with the 32-bit delay and signed 32-bit difference filling 0x0928 to 0x092F.
        /// </summary>
        public static TalsaRenRegister SystemTime;

        public static TalsaRenRegister LocalTime64Bit;
        public static TalsaRenRegister SystemTimeOffset;
        public static TalsaRenRegister SystemTimeDelay;
        public static TalsaRenRegister SystemTimeDiff;
        public static TalsaRenRegister SpeedCounterStart;

        /// <summary>
        /// SpeedCounterDiff is the one signed 16-bit register in the table, and both filter depths
        /// are single bytes.
        /// </summary>
        public static TalsaRenRegister SpeedCounterDiff;
        public static TalsaRenRegister TimeDiffFilterDepth;
        public static TalsaRenRegister SpeedFilterDepth;
        public static TalsaRenRegister CyclicUnitControl;
        public static TalsaRenRegister SyncActivation;

        /// <summary>
        /// SYNC0 start time is 64-bit nanoseconds, while the cycle time below is 32-bit, per the
        /// types passed in Init.
        /// </summary>
        public static TalsaRenRegister Sync0StartTimeNS;

        public static TalsaRenRegister Sync0CycleTimeNS;

        /// <summary>
        /// Fills All and every named field in a single pass; nothing here rebuilds the table once
        /// it exists.
        /// </summary>
        public static void Init()
        {
            // A non-null All marks the table as built, so repeat calls neither add duplicate
            // entries nor replace the named field objects.
            if (All != null)
            {
                return;
            }

            // Short aliases for the value types passed to Add; the entries use byte, ushort, uint
            // and ulong, plus short once and int once.
            Type u = typeof(ushort);
            Type s = typeof(short);
            Type ui = typeof(uint);
            Type i = typeof(int);
            Type ul = typeof(ulong);
            Type b = typeof(byte);

            // All must exist before the first Add, since Add appends to it without a null check.
            All = new List<TalsaRenRegister>();

            // Identification block at 0x0000 to 0x0008, all read-only; the 2-byte Build entry at
            // 0x0002 is why the next entry starts at 0x0004.
            Add(0x0000, b, RegAccess.Read, "Controller Type", "Type of EtherCAT controller. For Beckhoff controllers, ET1100 = 0x11");
            Add(0x0001, b, RegAccess.Read, "Revision", "Revision of the EtherCAT controller");
            Add(0x0002, u, RegAccess.Read, "Build", "Build version of the EtherCAT controller");
            Add(0x0004, b, RegAccess.Read, "Num FMMUs Supported", "Number of supported FMMU channels");
            Add(0x0005, b, RegAccess.Read, "Num SyncManagers Supported", "Number of supported SyncManager channels");
            Add(0x0006, b, RegAccess.Read, "RAM size", "Process Data RAM size in KBytes");
            Add(0x0007, b, RegAccess.Read, "Port Descriptor", "Port configuration bits: ddccbbaa, where aa = Port0, dd = Port3. 11 = MII/RMII/RGMII");
            Add(0x0008, u, RegAccess.Read, "ESC Supported Features", "Bitfield describing support for features like distributed clocks, link detection, etc.");
            
            // Both results are kept in named fields; the station address is entered as read-write
            // and the alias as read-only.
            ConfiguredAddress = Add(0x0010, u, RegAccess.ReadWrite, "Configured station address", "Address used for node addressing in FPRD/FPWR/FPRW/FRMW commands");
            ConfiguredAlias = Add(0x0012, u, RegAccess.Read, "Configured station alias", "Alias address used in node addressing (FPRD/FPWR/FPRW/FPMW commands) when activated by register 0x0100 bit 24");

            // Each protection pair is an enable byte followed by the protection byte one address
            // higher; the reset pair at 0x0040 and 0x0041 is likewise one byte each, ECAT then
            // PDI.
            Add(0x0020, b, RegAccess.ReadWrite, "Register Write Enable", "If register write protection is enabled, this register has to be written in the same Ethernet frame before other writes are allowed.");
            Add(0x0021, b, RegAccess.ReadWrite, "Register Write Protection", "Bit 0: 0 = protection disabled, 1 = protection enabled. Registers 0000-0F7F are write protected except for 0020 and 0030.");

            Add(0x0030, b, RegAccess.ReadWrite, "ESC Write Enable", "If ESC write protection is enabled, this register has to be written in the same Ethernet frame.");
            Add(0x0031, b, RegAccess.ReadWrite, "ESC Write Protection", "Bit 0: 0 = protection disabled, 1 = protection enabled.");

            Add(0x0040, b, RegAccess.ReadWrite, "ESC Reset ECAT", "Reset is asserted after writing 0x52 (R), 0x45 (E), and 0x53 (S) in 3 consecutive frames.");
            Add(0x0041, b, RegAccess.ReadWrite, "ESC Reset PDI", "Reset is asserted after writing 0x52 (R), 0x45 (E), and 0x53 (S) in 3 consecutive frames.");

            // DL Control is four bytes wide, covering 0x0100 to 0x0103, and the physical offset
            // register follows at 0x0108.
            DLControl = Add(0x0100, ui, RegAccess.ReadWrite, "DL Control", "Bitfield specifying ESC behaviors");
            PhysicalReadWriteOffset = Add(0x0108, u, RegAccess.ReadWrite, "Physical read/write offset", "In *RW commands, specifies the offset between the address being read and the address being written.");
            DLStatus = Add(0x0110, u, RegAccess.Read, "DL Status", "Bitfield describing status of ESC");

            // ALControl is writable and ALStatus read-only; status and status code sit 4 bytes
            // apart at 0x0130 and 0x0134.
            ALControl = Add(0x0120, u, RegAccess.ReadWrite, "AL Control", "Bitfield for controlling device state, including Pre-Op, Safe-Op, and Op mode");
            ALStatus = Add(0x0130, u, RegAccess.Read, "AL Status", "Bitfield describing device state, including whether in Pre-Op, Safe-Op, or Op mode, etc.");

            ALStatusCode = Add(0x0134, u, RegAccess.Read, "AL Status Code", "");
            RunLedOverride = Add(0x0138, b, RegAccess.ReadWrite, "RUN LED Override", "");
            ErrLedOveride = Add(0x0139, b, RegAccess.ReadWrite, "ERR LED Override", "");

            // The entries at 0x0150 and 0x0152 are described as depending on the PDI type reported
            // at 0x0140, so their meaning changes with that byte.
            Add(0x0140, b, RegAccess.Read, "PDI Control", "Describes the Process Data Interface type (digital I/O, SPI, EtherCAT bridge, etc.)");
            Add(0x0141, b, RegAccess.Read, "ESC Configuration", "Bitfield describing capabilities of ESC");

            Add(0x014E, u, RegAccess.Read, "PDI Information", "Bitfield describing PDI info");

            Add(0x0150, b, RegAccess.ReadWrite, "PDI Config", "Bitfield depending on PDI type reported in 0x0140");
            Add(0x0151, b, RegAccess.ReadWrite, "PDI Sync/Latch Config", "Bitfield describing SYNC/LATCH behaviors");
            Add(0x0152, u, RegAccess.ReadWrite, "PDI Extended Config", "Bitfield depending on PDI type reported in 0x0140");

            // Event mask and request pairs; the ECAT pair is 2 bytes wide and the AL pair 4 bytes,
            // matching the types passed.
            Add(0x0200, u, RegAccess.ReadWrite, "ECAT Event Mask", "Bitfield specifying which event request registers are mapped");
            Add(0x0204, ui, RegAccess.ReadWrite, "PDI AL Event Mask", "Bitfield specifying which AL event request registers are mapped");

            Add(0x0210, u, RegAccess.Read, "ECAT Event Request", "Bitfield describing events that have occurred");
            Add(0x0220, ui, RegAccess.Read, "AL Event Request", "Bitfield describing events that have occurred, including state of SYNC0/SYNC1");

            // Per-port error counters, one byte each: invalid-frame and RX-error counters
            // alternate from 0x0300 to 0x0307, so port n uses 0x0300 + 2n and 0x0301 + 2n; for
            // port 2 that is 0x0304 and 0x0305.
            Add(0x0300, b, RegAccess.ReadWrite, "Invalid frame counter (port 0)", "");
            RxErrorCounter0 = Add(0x0301, b, RegAccess.ReadWrite, "RX error counter (port 0)", "");
            Add(0x0302, b, RegAccess.ReadWrite, "Invalid frame counter (port 1)", "");
            RxErrorCounter1 = Add(0x0303, b, RegAccess.ReadWrite, "RX error counter (port 1)", "");
            Add(0x0304, b, RegAccess.ReadWrite, "Invalid frame counter (port 2)", "");
            Add(0x0305, b, RegAccess.ReadWrite, "RX error counter (port 2)", "");
            Add(0x0306, b, RegAccess.ReadWrite, "Invalid frame counter (port 3)", "");
            Add(0x0307, b, RegAccess.ReadWrite, "RX error counter (port 3)", "");

            Add(0x0308, b, RegAccess.ReadWrite, "Forwarded error counter (port 0)", "");
            Add(0x0309, b, RegAccess.ReadWrite, "Forwarded error counter (port 1)", "");
            Add(0x030A, b, RegAccess.ReadWrite, "Forwarded error counter (port 2)", "");
            Add(0x030B, b, RegAccess.ReadWrite, "Forwarded error counter (port 3)", "");

            Add(0x030C, b, RegAccess.ReadWrite, "ECat Processing Unit error counter", "");
            Add(0x030D, b, RegAccess.ReadWrite, "PDI error counter", "");
            Add(0x030E, b, RegAccess.ReadWrite, "PDI error code", "");

            // Lost link counters take one byte per port, at 0x0310 + n for port n.
            LostLinkCounter0 = Add(0x0310, b, RegAccess.ReadWrite, "Lost link counter (port 0)", "");
            LostLinkCounter1 = Add(0x0311, b, RegAccess.ReadWrite, "Lost link counter (port 1)", "");
            Add(0x0312, b, RegAccess.ReadWrite, "Lost link counter (port 2)", "");
            Add(0x0313, b, RegAccess.ReadWrite, "Lost link counter (port 3)", "");

            // Worked check of the default in the description: a 25 MHz tick is 40 ns, 100 us is
            // 2500 ticks, and minus 2 gives 2498.
            WatchdogDivider = Add(0x0400, u, RegAccess.ReadWrite, "Watchdog divider", "Number of 25 MHz tics (minus 2) representing basic watchdog increment. Default: 100 us = 2498");
            // A value of 0 disables either watchdog, per the description; otherwise the timeout is
            // this count times the divider increment, so with the 100 us default a value of 10
            // means 1 ms.
            WatchdogTimePDI = Add(0x0410, u, RegAccess.ReadWrite, "Watchdog time (PDI)", "Number of watchdog increments without PDI access before watchdog is triggered. Disabled if set to 0. Watchdog starts counting again with every PDI access.");
            WatchdogTimeSM = Add(0x0420, u, RegAccess.ReadWrite, "Watchdog time (SyncManager / Process Data)", "Number of watchdog increments without SM access before watchdog is triggered. Disabled if set to 0.");

            WatchdogStatusSM = Add(0x0440, u, RegAccess.Read, "Watchdog status (SyncManager / Process Data)", "Bit 0 = 0: Watchdog expired; 1: Watchdog active or disabled");
            WatchdogCounterSM = Add(0x0442, b, RegAccess.ReadWrite, "Watchdog counter (SyncManager / Process Data", "Increments since last SM / Process Data access");
            WatchdogCounterPDI = Add(0x0443, b, RegAccess.ReadWrite, "Watchdog counter (PDI)", "Increments since last PDI access");

            // EEPROM interface: control/status, a 4-byte address and 8-byte data, the data block
            // ending at 0x050F.
            Add(0x0500, b, RegAccess.ReadWrite, "EEPROM Configuration", "");
            Add(0x0501, b, RegAccess.ReadWrite, "EEPROM PDI Access State", "");
            Add(0x0502, u, RegAccess.ReadWrite, "EEPROM control/status", "");
            Add(0x0504, ui, RegAccess.ReadWrite, "EEPROM address", "");
            Add(0x0508, ul, RegAccess.ReadWrite, "EEPROM data", "");
            
            PhysicalLink0 = Add(0x0518, b, RegAccess.ReadWrite, "PhysicalLink0 status", "Bitfield with Port0 link status");
            PhysicalLink1 = Add(0x0519, b, RegAccess.ReadWrite, "PhysicalLink1 status", "Bitfield with Port1 link status");

            // FMMU channel 0 fields laid out back to back: 4 + 2 + 1 + 1 + 2 bytes brings 0x0600
            // to 0x060A, where the single-byte fields continue.
            FMMULogicalStartAddress0 = Add(0x0600, ui, RegAccess.ReadWrite, "FMMULogicalStartAddress0", "");
            FMMULength0 = Add(0x0604, u, RegAccess.ReadWrite, "FMMULength0", "");
            FMMUStartBit0 = Add(0x0606, b, RegAccess.ReadWrite, "FMMUStartBit0", "");
            FMMUStopBit0 = Add(0x0607, b, RegAccess.ReadWrite, "FMMUStopBit0", "");
            FMMUPhysicalStartAddress0 = Add(0x0608, u, RegAccess.ReadWrite, "FMMUPhysicalStartAddress0", "");

            FMMUPhysicalStartBit0 = Add(0x060A, b, RegAccess.ReadWrite, "FMMUPhysicalStartBit0", "");
            FMMUType0 = Add(0x060B, b, RegAccess.ReadWrite, "FMMUType0", "");
            FMMUActivate0 = Add(0x060C, b, RegAccess.ReadWrite, "FMMUActivate0", "");

            // Base of the SyncManager blocks; each of the four channels gets an 8-byte block from
            // here.
            UInt16 SMAddress = 0x0800;

            // Only four SyncManager channels are entered, whatever count the controller reports at
            // 0x0005.
            for (Int32 smIndex = 0; smIndex < 4; smIndex++)
            {
                // Each block's fields take 2 + 2 + 1 + 1 + 1 + 1 = 8 bytes, so a stride of 8 keeps
                // the blocks adjacent; for smIndex 3 the block spans 0x0818 to 0x081F.
                UInt16 smAddress = (UInt16)(SMAddress + 8 * smIndex);
                String name = "SM" + smIndex.ToString();

                // SyncManager entries pass no detailed description, so Add's empty default
                // applies, and all are entered as read-only; the SM prefix in each name keeps the
                // four channels apart.
                Add(smAddress, u, RegAccess.Read, name + ": First byte handled by SyncManager");
                Add((UInt16)(smAddress + 2), u, RegAccess.Read, name + ": Number of bytes");
                Add((UInt16)(smAddress + 4), b, RegAccess.Read, name + ": Control register");
                Add((UInt16)(smAddress + 5), b, RegAccess.Read, name + ": Status register");
                Add((UInt16)(smAddress + 6), b, RegAccess.Read, name + ": Activate");
                Add((UInt16)(smAddress + 7), b, RegAccess.Read, name + ": Control");
            }

            // Receive times are 4 bytes each, so port n sits at 0x0900 + 4n; port 3 lands on
            // 0x090C, just before the 64-bit system time at 0x0910.
            ReceiveTimePort0 = Add(0x0900, ui, RegAccess.ReadWrite, "Receive time Port 0", "Writing to this register (BWR or FPWR) latches the local time at the beginning of the receive frame");
            ReceiveTimePort1 = Add(0x0904, ui, RegAccess.ReadWrite, "Receive time Port 1", "Writing to this register (BWR or FPWR) latches the local time at the beginning of the receive frame");
            ReceiveTimePort2 = Add(0x0908, ui, RegAccess.ReadWrite, "Receive time Port 2", "Writing to this register (BWR or FPWR) latches the local time at the beginning of the receive frame");
            ReceiveTimePort3 = Add(0x090C, ui, RegAccess.ReadWrite, "Receive time Port 3", "Writing to this register (BWR or FPWR) latches the local time at the beginning of the receive frame");

            // These 64-bit times count nanoseconds of the distributed-clock system time, the same
            // scale that TalsaRenStatus.DCTimeNanoseconds uses.
            SystemTime = Add(0x0910, ul, RegAccess.Read, "System time", "Local copy of System Time when frame passed the reference clock (including System Time Delay). Time latched at beginning of frame.");
            LocalTime64Bit = Add(0x0918, ul, RegAccess.Read, "Local time (64-bit)", "Local time at the beginning of a frame received at the ECAT Processing unit containing a write access to 0x0900");
            // System time offset and delay are read-write here, while system time, local time and
            // the difference are read-only.
            SystemTimeOffset = Add(0x0920, ul, RegAccess.ReadWrite, "System time offset", "Difference between local time and System Time. Offset is added to local time.");
            SystemTimeDelay = Add(0x0928, ui, RegAccess.ReadWrite, "System time delay", "Delay between the reference clock and the ESC");
            // Entered with the signed int type, the only such entry; the description puts the sign
            // in bit 31.
            SystemTimeDiff = Add(0x092C, i, RegAccess.Read, "System time difference", "Mean difference between local copy of System Time and received System Time (Received System Time - Local Copy of System Time). Bit 31 is 0 if local copy is less than received system time; 1 if greater than.");

            // Worked range from the descriptions: a start of 0x1000 lets SpeedCounterDiff swing by
            // 0x1000 - 0x7F = 0x0F81 (3969) either way, and the smallest valid start 0x0080 gives
            // only 1.
            SpeedCounterStart = Add(0x0930, u, RegAccess.ReadWrite, "Speed counter start", "Bandwidth for adjustment of local copy of System Time. Larger values yield smaller bandwidth and smoother adjustment. Write access resets System Time Difference and Speed Counter Diff. Valid values: 0x0080 to 0x3FFF.");
            SpeedCounterDiff = Add(0x0932, s, RegAccess.Read, "Speed counter diff", "Deviation between local clock period and Reference Clock's clock period. Range: +/-(Speed Counter Start - 0x7f)");
            TimeDiffFilterDepth = Add(0x0934, b, RegAccess.ReadWrite, "Time difference filter depth", "Filter depth for averaging received System Time deviation. Write access resets System Time Difference.");
            SpeedFilterDepth = Add(0x0935, b, RegAccess.ReadWrite, "Clock speed filter depth", "Filter depth for averaging the clock period deviation. Write access resets internal speed counter filter.");

            Add(0x0936, b, RegAccess.ReadWrite, "Receive time latch mode", "Bit 0: 0 = Forwarding mode, 1 = Reverse mode");

            // Cyclic unit control and SYNC activation are adjacent bytes; several bits of 0x0981
            // switch SYNC0 and SYNC1 generation, per its description.
            CyclicUnitControl = Add(0x0980, b, RegAccess.ReadWrite, "Cyclic Unit Control", "Bit 0: SYNC out unit control; Bit 4: Latch In unit 0; Bit 5: Latch In unit 1. 0 = ECAT controlled, 1 = PDI controlled");
            SyncActivation = Add(0x0981, b, RegAccess.ReadWrite, "SYNC activation register", "Bit 0: SYNC out unit activation; 1: SYNC0 generation; 2: SYNC1 generation; 3: Auto-activation; 4: Extension of Start Time Cyclic Op; 5: Start Time plausibility chcek; 6: Near future config; 7: SyncSignal debug pulse");
            Add(0x0982, u, RegAccess.Read, "SYNC pulse length", "Pulse length of SyncSignals, in units of 10ns");
            Add(0x0984, b, RegAccess.Read, "SYNC activation status", "Bit 0: SYNC0 activation status; 1: SYNC1 activation status; 2: Start time cyclic operation");

            Add(0x098E, b, RegAccess.Read, "SYNC0 status", "Bit 0: SYNC0 state for Acknowledge mode");
            Add(0x098F, b, RegAccess.Read, "SYNC1 status", "Bit 0: SYNC1 state for Acknowledge mode");

            // The same address reads as the next SYNC0 time and writes as the start of cyclic
            // operation, both in system-time nanoseconds, which is why it is ReadWrite.
            Sync0StartTimeNS = Add(0x0990, ul, RegAccess.ReadWrite, "SYNC0 start time cyclic operation", "Read: System time of next SYNC0 (ns); Write: Start time (System time) of cyclic operation (ns)");

            Add(0x0998, ul, RegAccess.Read, "Next SYNC1 pulse time", "System time of next SYNC1 (ns)");

            // 32 bits of nanoseconds caps a cycle near 4.29 s; a 1 ms cycle is written as
            // 1,000,000, and 0 asks for a single pulse per the description.
            Sync0CycleTimeNS = Add(0x09A0, ui, RegAccess.ReadWrite, "SYNC0 cycle time", "Time between two consecutive SYNC0 pulses (ns). If 0, generate only one pulse (single-shot)");
            Add(0x09A4, ui, RegAccess.ReadWrite, "SYNC1 cycle time", "Time between SYNC0 and SYNC1 pulse (ns)");

            Add(0x09A8, b, RegAccess.ReadWrite, "LATCH0 control", "Bit 0: Positive edge (0=continuous, 1=single); Bit1: Negative edge (0=continuous; 1=single)");
            Add(0x09A9, b, RegAccess.ReadWrite, "LATCH1 control", "Bit 0: Positive edge (0=continuous, 1=single); Bit1: Negative edge (0=continuous; 1=single)");

            Add(0x09AE, b, RegAccess.Read, "LATCH0 status", "Bit 0: Positive edge (0=not detected/continuous; 1=positive edge detected in single event mode); Bit 1: Same for negative edge");
            Add(0x09AF, b, RegAccess.Read, "LATCH1 status", "Bit 0: Positive edge (0=not detected/continuous; 1=positive edge detected in single event mode); Bit 1: Same for negative edge");

            // Latch edge times are 64-bit, eight bytes apart, covering 0x09B0 to 0x09CF.
            Add(0x09B0, ul, RegAccess.Read, "LATCH0 time positive edge", "System time at the positive edge of the Latch0 signal");
            Add(0x09B8, ul, RegAccess.Read, "LATCH0 time negative edge", "System time at the negative edge of the Latch0 signal");
            Add(0x09C0, ul, RegAccess.Read, "LATCH1 time positive edge", "System time at the positive edge of the Latch1 signal");
            Add(0x09C8, ul, RegAccess.Read, "LATCH1 time negative edge", "System time at the negative edge of the Latch1 signal");

            // The event-time entries are 32-bit and end the table at 0x09FC, the highest address
            // added.
            Add(0x09F0, ui, RegAccess.Read, "EtherCAT buffer change event time", "Local time at beginning of frame which causes at least one SyncManager to assert an ECAT event");
            Add(0x09F8, ui, RegAccess.Read, "EtherCAT PDI buffer start event time", "Local time when at least one SyncManager asserts a PDI buffer start event");
            Add(0x09FC, ui, RegAccess.Read, "EtherCAT PDI buffer change event time", "Local time when at least one SyncManager asserts a PDI buffer change event");
        }

        /// <summary>
        /// Ordered list of every register Add created, in call order; null until Init runs, and its
        /// private setter means only this class replaces it.
        /// </summary>
        static public List<TalsaRenRegister> All { get; private set; }

        /// <summary>
        /// Creates the register, appends it to All and hands it back so Init can both list it and
        /// bind it to a named field in one call; the detailed text defaults to an empty string.
        /// </summary>
        static TalsaRenRegister Add(UInt16 address, Type type, RegAccess access, String description, String detailedDescription = "")
        {
            TalsaRenRegister reg = new TalsaRenRegister(address, type, access, description, detailedDescription);
            
            All.Add(reg);

            return reg;
        }
    }
}
