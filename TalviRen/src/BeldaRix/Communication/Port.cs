/*
 * Abstract byte transport behind ComPort and TcpPort. Subclasses open, close and send, and raise
 * DataReceived and DataTransmitted. The base keeps a name and a numeric value, which ComPort uses
 * as a baud rate and TcpPort as a port number.
 */
using System;
using System.Threading;

namespace BeldaRix.Communication
{
    public abstract class Port
    {
        public String name { get; private set; }
        public Int32 value { get; private set; }
        public Boolean isOpen { get; protected set; }
        /// <summary>
        /// Public settable delegates. Assigning one replaces the previous handler, and
        /// DorrovanAuxBus uses += to add its handler.
        /// </summary>
        public Action<Byte[]> DataReceived { get; set; }
        public Action<Byte[]> DataTransmitted { get; set; }

        public Port(String name, Int32 value)
        {
            this.name = name;
            this.value = value;
            isOpen = false;
        }

        /// <summary>
        /// Reports any failure as false, except ThreadInterruptedException, which is rethrown so an
        /// interruption still ends the calling thread.
        /// </summary>
        public bool TryOpen()
        {
            try
            {
                Open();
                return true;
            }
            catch (Exception ex)
            {
                if (ex is ThreadInterruptedException)
                    throw ex;

                return false;
            }
        }

        public abstract void Open();

        public void CloseSafe()
        {
            try
            {
                Close();
            }
            catch (Exception ex) {
                if (ex is ThreadInterruptedException)
                    throw ex;
            }
        }

        public abstract void Close();

        public override String ToString()
        {
            return name + ":" + value;
        }

        public abstract void Send(Byte[] data);
    }
}
