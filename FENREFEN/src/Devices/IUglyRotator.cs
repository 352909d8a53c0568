/*
 * Declares an internal rotator contract covering connection, drive enable, jogging in degrees per
 * second, absolute mechanical moves, homing, stopping and status reads.
 */
namespace FENREFEN.Devices
{
    internal interface IUglyRotator
    {
        bool HasOwnConnection { get; }
        int MaxJogVelocityDegsPerSec { get; }

        void Connect();
        void Disconnect();

        void EnableDisableDrive(bool enable);
        UglyRotatorStatus GetStatus();
        void Jog(double degsPerSec);
        long GotoMechPos(double posDegs);
        void RequestStatusUpdate();
        void Stop();
        void FindHome();
    }
}
