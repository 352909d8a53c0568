using TalviRen;
using TalviRen.Astro;
using TalviRen.Hardware;
using AltaNix;

namespace FENREFEN.MotionControllers
{
    /// <summary>
    /// A Monitor + Command class for sending commands to the M3 Port Selector as part of the normal
    /// MotionController type of operation.
    /// </summary>
    internal class M3PortSelector
    {
        /// <summary>
        /// A status reported at neither port leaves both flags false.
        /// </summary>
        public class M3Status
        {
            public bool IsAtPort1 = false;
            public bool IsAtPort2 = false;
        }

        /// <summary>
        /// The request flags are plain fields set by clients and read by the handler thread, with
        /// no locking here.
        /// </summary>
        public bool      GotoPortRequested = false;
        public int       TargetPortNumber = 0;

        public bool      StopRequested = false;

        public M3Status  LatestStatus = new M3Status();

        /// <summary>
        /// The method by which a remote client can request a move to a port.
        /// Not intended to be called from within the MotionControllerHandler thread.
        /// </summary>
        public void GotoPort(int portNumber)
        {
            // The target is stored before the flag is raised, so a handler that sees the flag
            // finds the port already set.
            TargetPortNumber = portNumber;
            GotoPortRequested = true;
        }

        /// <summary>
        /// The method by which a remote client can request the port selector to halt moving.
        /// Not intended to be called from within the MotionControllerHandler thread.
        /// </summary>
        public void Stop()
        {
            StopRequested = true;
        }

        /// <summary>
        /// Returns the most recently update status of the port selector.
        /// Not intended to be called from within the MotionControllerHandler thread.
        /// </summary>
        public M3Status GetStatus()
        {
            // This returns the shared instance itself, not a copy, so its fields reflect whatever
            // was last written to it.
            return LatestStatus;
        }
    }
}
