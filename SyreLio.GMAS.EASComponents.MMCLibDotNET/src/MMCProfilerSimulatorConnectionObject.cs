/*
 * Routes the connection-object interface to an in-process simulator instead of a socket. The
 * connection ID is the simulator's handle, and messages go straight to the simulator. Closing
 * releases the simulator instance.
 */
using System.Net.Sockets;
using System.Net;
using System.Xml.Serialization;

using DraleLix.GMAS.MMCLibDotNET;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class MMCProfilerSimulatorConnectionObject : MMCConnectionObject
    {
        public override int ConnectionID
        {
            get
            {
                return MMCProfilerSimulator.SimulatorHandle;
            }
        }

        internal MMCProfilerSimulatorConnectionObject()
            : base(IPAddress.Loopback, 0, IPAddress.Loopback, 0, true, 3000, 15000)
        {
            // Don't need to do anything here
        }

        public override void SendMessage(MMCLibDotNET.InternalArgs.IInParam inParam, ref MMCLibDotNET.InternalArgs.IOutParam outParam)
        {
            MMCProfilerSimulator.SendSimulatorMessage(inParam, ref outParam);
        }

        internal override void CloseConnection()
        {
            MMCProfilerSimulator.ReleaseInstance();
        }

        /// <summary>
        /// Forwards the terminate flag to the simulator's release, whereas the parameterless
        /// override calls the release with no flag.
        /// </summary>
        internal void CloseConnection(bool terminate)
        {
            MMCProfilerSimulator.ReleaseInstance(terminate);
        }
    }

}
