/*
 * Contract for a focuser driver covering connection, motor enable, absolute and jog moves, homing,
 * stopping and status polling; HasOwnConnection reports whether the driver manages its own link.
 */
namespace FENREFEN.Devices {
	interface IUglyFocuser {
		bool IsConnected { get; }
		bool HasOwnConnection { get; }
		void Connect();
		void Disconnect();
		void EnableDisableDrive(bool enable);
		UglyFocuserStatus GetStatus();
		void Goto(double pos);
		void RequestStatusUpdate();
		void Stop();
		void FindHome();
		void Jog(int direction);
	}
}
