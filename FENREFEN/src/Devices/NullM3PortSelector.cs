/*
 * Port selector that is never connected and ignores port and stop requests. Each status call
 * returns a new status with both flags false.
 */
namespace FENREFEN.Devices
{
    class NullM3PortSelector : IM3PortSelector
    {
        public bool IsConnected => false;

        public M3Status GetStatus()
        {
            return new M3Status();
        }
        public void GotoPort(int portNumber)
        {
        }
        public void Stop()
        {
        }


    }
}
