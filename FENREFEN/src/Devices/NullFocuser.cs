/*
 * Implements the focuser interface with no device behind it. It reports itself as neither
 * connected nor having its own connection, and every command does nothing. GetStatus returns a
 * fresh default status on each call.
 */
namespace FENREFEN.Devices
{
    class NullFocuser : IUglyFocuser
    {
        public bool IsConnected
        {
            get
            {
                return false;
            }
        }

        public bool HasOwnConnection
        {
            get
            {
                return false;
            }
        }

        public void Connect()
        {

        }

        public void Disconnect()
        {

        }
        public void EnableDisableDrive(bool enable)
        {

        }
        public void FindHome()
        {

        }

        public UglyFocuserStatus GetStatus()
        {
            // A new object on each call, so a caller changing it affects no one else.
            return new UglyFocuserStatus();

        }
        public void Goto(double pos)
        {

        }

        public void Jog(int direction)
        {

        }
        public void RequestStatusUpdate()
        {

        }

        public void Stop()
        {

        }


    }
}
