namespace TalviRen.Hardware.TalsaRen {
	/// <summary>
	/// Command codes for TalsaRen communications with the controller software
	/// </summary>
	public class TalsaRenCommand {
		// Returns UTF8-encoded version string of the controller software, sans its terminating NULL. (GET_VERSION = 1)
		public const ushort GET_VERSION = 0x0001;
		// Returns UTF8-encoded number of active client connections to the controller software (including this one) (GET_CLIENT_NUMBER = 2)
		public const ushort GET_CLIENT_NUMBER = 0x0002;
		// Queries a variable-length data payload which it echoes back. (TEST_PAYLOAD = 3)
		public const ushort TEST_PAYLOAD = 0x0003;
		// Creates a session for the transfer of a stream of Packets over UDP. The IP and port of the opened socket are sent in a Packet over the TCP socket. (CREATE_UDP_STREAM = 10)
		public const ushort CREATE_UDP_STREAM = 0x000A;
		// Ends the UDP stream originating from the given IP and port. (CLOSE_UDP_STREAM = 11)
		public const ushort CLOSE_UDP_STREAM = 0x000B;
		// gets the outputs, inputs, and calculated position of each drive on each ECAT controller module. [MODULE_ADDR] (GET_BULK_STATUS = 100)
		public const ushort GET_BULK_STATUS = 0x0064;
		// performs the trajectory calculations and the motion profile determination, without moving any of the axes (calibrates soft travel limits etc -- compare pre_xymove.m) [dP,Axes,MaxA,Amp,PosModeB,ntrack] (GOTO_PREP = 104)
		public const ushort GOTO_PREP = 0x0068;
		// [dP,Axes,MaxA,Amp,PosModeB,Vmax,FinV] (GOTO = 105)
		public const ushort GOTO = 0x0069;
		// D=PWMgr.MultiMove(Axes,dP,MaxA,Amp,PosModeB); (MULTI_MOVE_WITH_STATUS = 106)
		public const ushort MULTI_MOVE_WITH_STATUS = 0x006A;
		// CntrlAx,ZZctrl,RelMntPostn] (CMD_OFFSET_MOUNT_AXES = 107)
		public const ushort CMD_OFFSET_MOUNT_AXES = 0x006B;
		// [addr.in.chain, drive, controlword value] (SET_CONTROLWORD = 200)
		public const ushort SET_CONTROLWORD = 0x00C8;
		// [addr.in.chain, drive, op mode] (SET_OP_MODE = 201)
		public const ushort SET_OP_MODE = 0x00C9;
		// addr.in.chain) (GET_IO_PANEL_BITS = 300)
		public const ushort GET_IO_PANEL_BITS = 0x012C;
		// [ 3 relay outputs and knob LED control ] [addr.in.chain, output channel (bit index), bit value] (SET_IO_PANEL_OUTPUT_BIT = 301)
		public const ushort SET_IO_PANEL_OUTPUT_BIT = 0x012D;
		// this is the only I/O written to a drive (so short of a direct IO DO message there is no way to set LEDs for instance) (SET_DRIVE_DIGITAL_OUTPUTS = 320)
		public const ushort SET_DRIVE_DIGITAL_OUTPUTS = 0x0140;
		// sets the EtherCAT node to which EoE packets are to be sent. This and all other EtherCAT communication is not permitted while a CMD_START_EOE_STREAM is running or otherwise enabled. (SET_EOE_NODE = 500)
		public const ushort SET_EOE_NODE = 0x01F4;
		// Runs a single iteration through the EtherCAT loop and returns the status. (RUN_SINGLE_ITER = 900)
		public const ushort RUN_SINGLE_ITER = 0x0384;
		// Sets whether or not the EtherCAT loop executes continuously within the controller. (SET_CYCLIC_MODE = 901)
		public const ushort SET_CYCLIC_MODE = 0x0385;
		// Sets the target delay in microseconds between cyclic EtherCAT loops. Set to zero to run the loop as fast as possible. (SET_CYCLIC_DELAY_USEC = 902)
		public const ushort SET_CYCLIC_DELAY_USEC = 0x0386;
		// sets the EoE Response Timeout in microseconds. (CMD_SET_EOE_TIMEOUT_USEC) (SET_EOE_TIMEOUT_USEC = 903)
		public const ushort SET_EOE_TIMEOUT_USEC = 0x0387;
		// Enable Ethernet-over-EtherCAT (EoE). TalsaRen has EoE disabled by default. (CMD_SET_EOE_ENABLED) (SET_EOE_ENABLED = 904)
		public const ushort SET_EOE_ENABLED = 0x0388;
		// Enable EoE packets to be sent to the device. (SET_EOE_SEND_ENABLED = 905)
		public const ushort SET_EOE_SEND_ENABLED = 0x0389;
		// Enable reading EoE packets from the network interface. (SET_EOE_RECEIVE_ENABLED = 906)
		public const ushort SET_EOE_RECEIVE_ENABLED = 0x038A;
		// Enable EtherCAT Distributed Clocks. (CONFIG_DC = 907)
		public const ushort CONFIG_DC = 0x038B;
		// Pulls any pending packets from the network interface and processes them. (MBOX_RECEIVE = 908)
		public const ushort MBOX_RECEIVE = 0x038C;
		// Sets the desired time in microseconds between cyclic EtherCAT frames. The EtherCAT cycle is autotuned to this value in order to rapidly stabilize the distributed clocks. (SET_TARGET_CYCLIC_INTERVAL_USEC = 909)
		public const ushort SET_TARGET_CYCLIC_INTERVAL_USEC = 0x038D;
		// Sets a minimum time in microseconds between successive calls to RUN_SINGLE_ITER when cyclic mode is disabled. This is typically set automatically by CONFIG_DC but may be set manually. (SET_SINGLE_ITER_DELAY = 910)
		public const ushort SET_SINGLE_ITER_DELAY = 0x038E;
		// Gets the current clock nudging interval (GET_CLOCK_NUDGE_CYCLE_INTERVAL = 911)
		public const ushort GET_CLOCK_NUDGE_CYCLE_INTERVAL = 0x038F;
		// Sets how often the clock nudging code is called (SET_CLOCK_NUDGE_CYCLE_INTERVAL = 912)
		public const ushort SET_CLOCK_NUDGE_CYCLE_INTERVAL = 0x0390;
		// [addr, regn.addr, buffer lenth] returns [buffer content] (EC_APRD = 1000)
		public const ushort EC_APRD = 0x03E8;
		// [addr, regn.addr, buffer lenth] returns [buffer content] (EC_FPRD = 1001)
		public const ushort EC_FPRD = 0x03E9;
		// [addr, regn.addr, buffer content] (EC_APWR = 1010)
		public const ushort EC_APWR = 0x03F2;
		// Reads an object in the object dictionary of the specified slave. (SDO_READ = 2000)
		public const ushort SDO_READ = 0x07D0;
		// Writes an object to the object dictionary of the specified slave. (SDO_WRITE = 2001)
		public const ushort SDO_WRITE = 0x07D1;
		// Reads N bytes from the specified object in the object dictionary of the specified slave. (SDO_READ_BEGIN = 2002)
		public const ushort SDO_READ_BEGIN = 0x07D2;
		// Retrieves the last N bytes from the object dictionary of the specified slave. (SDO_READ_END = 2003)
		public const ushort SDO_READ_END = 0x07D3;
		// Writes N bytes to the specified object in the object dictionary of the specified slave. (SDO_WRITE_BEGIN = 2004)
		public const ushort SDO_WRITE_BEGIN = 0x07D4;
		// Writes the last N bytes from the object dictionary of the specified slave. (SDO_WRITE_END = 2005)
		public const ushort SDO_WRITE_END = 0x07D5;
	}
}
