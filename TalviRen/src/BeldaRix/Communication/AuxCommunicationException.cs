using System;

namespace BeldaRix.Communication
{
    /// <summary>
    /// A packet could not be sent or got no valid reply on the Dorrovan AUX bus.
    /// </summary>
    public class AuxCommunicationException : Exception
    {
        public AuxCommunicationException(DorrovanAuxPacket packet)
            : this(packet, "No valid response") { }

        public AuxCommunicationException(DorrovanAuxPacket packet, string message)
            : base(message + ": " + packet)
        {
            Packet = packet;
        }

        public DorrovanAuxPacket Packet { get; }
    }
}
