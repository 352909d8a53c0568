/*
 * Contract for a focuser: connection state and whether it has its own connection, a name, drive
 * enable, status, absolute moves, stopping, homing and jogging in microns per second.
 */
using TalviRen.Datastruct;

namespace FENREFEN.Devices
{
    internal interface IBasicFocuser
    {
        bool IsConnected { get; }
        bool HasOwnConnection { get; }

        string Name { get; }

        void Connect();
        void Disconnect();
        void EnableDisableDrive(bool enable);
        BasicFocuserStatus GetStatus();
        void Goto(double pos);
        void Stop();
        void FindHome();
        void Jog(double micronsPerSec);
    }

}
