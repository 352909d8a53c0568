/*
 * Contract for a rotator: a name, a maximum jog speed, connection, drive enable, status, jog in
 * degrees per second, absolute mechanical goto returning a long, stopping and homing.
 */
using FENREFEN.Rotator;

namespace FENREFEN.Devices
{
    internal interface IBasicRotator
    {
        double MaxJogVelocityDegsPerSec { get; }
        string Name { get; }

        void Connect();
        void Disconnect();

        void EnableDisableDrive(bool enable);
        BasicRotatorStatus GetStatus();
        void Jog(double degsPerSec);
        long GotoMechPos(double posDegs);
        void Stop();

        void FindHome();
    }
}
