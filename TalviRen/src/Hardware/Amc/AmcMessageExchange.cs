using System.Diagnostics;
using System.Linq;

namespace TalviRen.Hardware.Amc
{
    /// <summary>
    /// Represents a single request to an AMC motor controller and the
    /// reply that came back.
    /// </summary>
    public class AmcMessageExchange
    {
        private AmcPacket _response = null;

        /// <summary>
        /// The wait timer starts at construction, so create the exchange when the request is sent.
        /// </summary>
        public AmcMessageExchange(AmcPacket request)
        {
            Request = request;
            TimeWaitingForResponse = Stopwatch.StartNew();
        }

        /// <summary>
        /// The request packet sent to the motor controller
        /// </summary>
        public AmcPacket Request { get; private set; }

        /// <summary>
        /// The response sent back to us from the motor controller,
        /// or null if we haven't gotten one yet.
        /// </summary>
        public AmcPacket Response
        {
            get
            {
                return _response;
            }
            // Any assignment, including null, stops the timer, and a later assignment does not
            // restart it.
            set
            {
                _response = value;
                TimeWaitingForResponse.Stop();
            }
        }

        public bool HasResponse
        {
            get
            {
                return Response != null;
            }
        }

        public int SequenceNumber
        {
            get
            {
                // Reads through Request, which must be non-null.
                return Request.SequenceNumber;
            }
        }

        public Stopwatch TimeWaitingForResponse { get; private set; }
    }
}
