/*
 * Runs a request/reply protocol over a Port. A caller's packet goes through _SendMessageSafe,
 * which spaces sends at least 20 ms apart and registers a MessageBox. The port's receive thread
 * feeds bytes to the parser in _Received, offers each complete packet to every pending box, and
 * then offers it to the listener for the packet's source address. The caller blocks in the box's
 * wait until a matching reply pulses it or time runs out, and each retry resends with a fresh box.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using NLog;

namespace BeldaRix.Communication
{
    public class DorrovanAuxBus
    {
        private Port port;
        /// <summary>
        /// Static, so the 20 ms spacing is shared by every bus instance in the process, not kept
        /// per port.
        /// </summary>
        static DateTime lastSendTime = DateTime.Now;

        public TimeSpan TimeOutPeriod = TimeSpan.FromSeconds(1);
        /// <summary>
        /// Counts attempts, not extra retries: 3 means up to three sends, and zero or less makes
        /// SendWaitReceive throw without sending anything.
        /// </summary>
        public Int32 maxRetries = 3;

        private List<MessageBox> _messageBoxes = new List<MessageBox>();
        private object _messageBoxesLock = new object();

        private Dictionary<Byte, Action<DorrovanAuxPacket>> _listeners = new Dictionary<Byte, Action<DorrovanAuxPacket>>();
        private object _listenersLock = new object();

        private DorrovanAuxParser _rxParser = new DorrovanAuxParser();

        private readonly Logger log = LogManager.GetLogger("DorrovanAuxBus");

        /// <summary>
        /// Uses += on the port's delegate property, so handlers already assigned stay attached
        /// alongside _Received.
        /// </summary>
        public DorrovanAuxBus(Port p)
        {
            port = p;
            p.DataReceived += _Received;
            Clear();
        }

        /// <summary>
        /// Tracks one sent packet and the reply matched to it. _waitLock guards the reply and is
        /// also the monitor the sending thread waits on.
        /// </summary>
        class MessageBox
        {
            private readonly Logger log;

            public Boolean IsStale
            {
                get
                {
                    lock (_waitLock)
                    {
                        return isStale;
                    }
                }
                private set
                {
                    lock (_waitLock)
                    {
                        isStale = value;
                    }
                }
            }
            public DorrovanAuxPacket Response
            {
                get
                {
                    lock (_waitLock)
                    {
                        return response;
                    }
                }
                private set
                {
                    lock (_waitLock)
                    {
                        response = value;
                    }
                }
            }
            public ExtendedAuxPacket ExtendedResponse
            {
                get { return _extendedResponse; }
                private set { _extendedResponse = value; }
            }
            public Boolean IsExtended
            {
                get { return _isExtended; }
                private set { _isExtended = value; }
            }

            private Object _waitLock = new object();
            private readonly DorrovanAuxPacket _sentPacket;
            private Boolean isStale = false;
            private DorrovanAuxPacket response = null;
            private volatile ExtendedAuxPacket _extendedResponse = null;
            private volatile Boolean _isExtended = false;

            public MessageBox(DorrovanAuxPacket packet)
            {
                _sentPacket = packet;
                log = LogManager.GetLogger("DorrovanAuxBus");
            }

            /// <summary>
            /// If the reply arrived before the wait began, there is no wait. The finally marks the
            /// box stale even on interruption, so later packets no longer match it and _Received
            /// drops it. Returns true only if a reply was stored.
            /// </summary>
            public Boolean WaitResponse(TimeSpan period)
            {
                lock (_waitLock)
                {
                    try
                    {
                        if (Response == null)
                            Monitor.Wait(_waitLock, period);

                    }
                    finally
                    {
                        IsStale = true;
                    }

                    return (Response != null);
                }
            }

            /// <summary>
            /// IsExtended is set first so _Received routes extended packets here. The first wait
            /// covers the ordinary reply pulsed by CheckResponse and is skipped if that reply is
            /// already in. The second wait covers the pulse from SetExtendedResponse. A timeout on
            /// the first wait returns without the second, and the result depends only on extended
            /// data being set.
            /// </summary>
            public bool WaitExtendedResponse(TimeSpan period)
            {
                IsExtended = true;
                lock (_waitLock)
                {
                    try
                    {
                        if (Response != null || Monitor.Wait(_waitLock, period))
                        {
                            Monitor.Wait(_waitLock, period);
                        }
                    }
                    finally
                    {
                        IsStale = true;
                    }

                    return (ExtendedResponse != null);
                }
            }

            /// <summary>
            /// A reply matches when source and destination are the sent ones swapped and the
            /// command is the same. For example, a packet sent 0x20 to 0xB6 with cmd 0x10 matches a
            /// reply from 0xB6 to 0x20 with cmd 0x10. Every open box that matches gets the same
            /// packet.
            /// </summary>
            public Boolean CheckResponse(DorrovanAuxPacket packet)
            {
                lock (_waitLock)
                {
                    Boolean flag = false;
                    if (!IsStale && packet.source == _sentPacket.destination && packet.destination == _sentPacket.source && packet.commmand == _sentPacket.commmand)
                    {
                        flag = true;
                        Response = packet;
                        Monitor.Pulse(_waitLock);
                    }

                    return flag;
                }
            }

            public void SetExtendedResponse(ExtendedAuxPacket packet)
            {
                lock (_waitLock)
                {
                    ExtendedResponse = packet;
                    Monitor.Pulse(_waitLock);
                }
            }
        }
        /// <summary>
        /// Dictionary.Add throws if the address already has a handler, so call RemoveListener first
        /// to replace one.
        /// </summary>
        public void AddListener(Byte address, Action<DorrovanAuxPacket> handler)
        {
            lock (_listenersLock)
            {
                _listeners.Add(address, handler);
            }
        }

        public void RemoveListener(Byte address)
        {
            lock (_listenersLock)
            {
                _listeners.Remove(address);
            }
        }

        // No Response for this Command
        public void Send(DorrovanAuxPacket packet)
        {
            // Any port exception is replaced by AuxCommunicationException. No MessageBox is
            // registered, so replies reach only listeners.
            try {
               port.Send(packet.ToBinary());
            } catch {
                throw new AuxCommunicationException(packet, "Port is unable to send bytes");
            }
        }

        // Blocking
        public DorrovanAuxPacket SendWaitReceive(DorrovanAuxPacket packet)
        {
            return SendWaitReceive(packet, TimeOutPeriod);
        }

	 
        /// <summary>
        /// Each attempt resends with a new box. Matching uses only addresses and command, so a late
        /// reply to an earlier attempt can satisfy the current one. A port failure escapes from
        /// _SendMessageSafe at once, with no further attempts.
        /// </summary>
        public DorrovanAuxPacket SendWaitReceive(DorrovanAuxPacket packet, TimeSpan waitPeriod)
        {
            int retriesRemaining = maxRetries;

            while (retriesRemaining-- > 0)
            {
                // Exception thrown here if port fails
                MessageBox mb = _SendMessageSafe(packet);
                if (mb.WaitResponse(waitPeriod))
                {
                    lock (_messageBoxesLock)
                    {
                        // A successful exchange also refreshes lastSendTime, so the next send is
                        // spaced from the reply rather than the request.
                        lastSendTime = DateTime.Now;
                    }
                    return mb.Response;
                }
                
                String dbg = "No response received for: " + packet + ".  Attempts remaining: " + retriesRemaining;
                Console.WriteLine(dbg);
                log.Debug(dbg);

                // Delay to slow down retry odds in the input queue of the device
                Thread.Sleep(15);
            }

            throw new AuxCommunicationException(packet);
        }

        // Blocking Call
        public DorrovanAuxPacket SendWaitReceiveExtended(DorrovanAuxPacket packet, out ExtendedAuxPacket responseExt)
        {
            // Fixed at five attempts, independent of maxRetries. Each attempt may wait 8 s for the
            // reply and 8 s again for the extended data.
            int retriesRemaining = 5;
            while (retriesRemaining-- > 0)
            {
                try
                {
                    // This guy is initially false, need to set to true so that extended data is parsed.
                    _rxParser.EnableExtendedPacketParsing = true;
                    MessageBox mb = _SendMessageSafe(packet);
                    if (mb.WaitExtendedResponse(new TimeSpan(0, 0, 8)))
                    {
                        lastSendTime = DateTime.Now;
                        responseExt = mb.ExtendedResponse;
                        return mb.Response;
                    }

                    String dbg = "No extended response received for: " + packet + ".  Attempts remaining: " + retriesRemaining;
                    Console.WriteLine(dbg);
                    log.Debug(dbg);

                    // Delay to slow down retry odds in the input queue of the device
                    Thread.Sleep(15);
                }
                finally
                { 
                    // Extended parsing is switched off after every attempt, success or not, so the
                    // shared parser discards 0x3C bytes outside this exchange as noise.
                    _rxParser.EnableExtendedPacketParsing = false;
                }
            }

            throw new AuxCommunicationException(packet);

        }

        /// <summary>
        /// Sleeps outside the lock until 20 ms have passed since lastSendTime. It then writes and
        /// registers the box under _messageBoxesLock, so _Received cannot run its matching pass
        /// between the write and the registration.
        /// </summary>
        private MessageBox _SendMessageSafe(DorrovanAuxPacket packet)
        {
            MessageBox mb = new MessageBox(packet);

            // Make sure last send was at least 20ms ago
            DateTime myBlockTime = lastSendTime.AddMilliseconds(20);
            DateTime now = DateTime.Now;
            if (now < myBlockTime)
                Thread.Sleep(myBlockTime - now);

            lock (_messageBoxesLock)
            {
                lastSendTime = DateTime.Now;

                // Send will throw exception if port fails
                try
                {
                    port.Send(packet.ToBinary());
                    _messageBoxes.Add(mb);
                }
                catch
                {
                    throw new AuxCommunicationException(packet, "Port is unable to send bytes");
                }
            }

            return mb;
        }

        // bus should ALWAYS be receiving data
        // Internal Processing Function
        private void _Received(Byte[] data)
        {
            // Runs on the port's receive thread. One read may hold part of a packet or several
            // packets; the parser keeps partial bytes until a later call completes them.
            _rxParser.Add(data);
            while (_rxParser.HasPackets())
            {
                DorrovanAuxPacket packet = _rxParser.GetPacket();

                lock (_messageBoxesLock)
                {
                    List<MessageBox> remove = new List<MessageBox>();
                    foreach (MessageBox mb in _messageBoxes)
                    {
                        // Stale boxes are collected and removed after the loop, because the list
                        // cannot change while it is being enumerated.
                        if (mb.IsStale)
                            remove.Add(mb);
                        else if (packet is ExtendedAuxPacket && mb.IsExtended)
                        {
                            // An extended packet goes only to extended boxes. Any other box gets
                            // it through CheckResponse, which compares its zero addresses and
                            // command like an ordinary reply.
                            mb.SetExtendedResponse((ExtendedAuxPacket) packet);
                        }
                        else
                            mb.CheckResponse(packet);
                    }

                    // Remove messages that are stale
                    remove.ForEach(mb => _messageBoxes.Remove(mb));
                }

                // Notify any listeners interested in any type of incoming packet
                lock (_listenersLock)
                {
                    // Handlers run synchronously on the receive thread under _listenersLock, after
                    // pending boxes have seen the packet. A slow handler delays parsing of later
                    // packets.
                    foreach (var kvp in _listeners)
                    {
                        if (kvp.Key == packet.source)
                            kvp.Value(packet);
                    }
                }

            }
        }

        // Call Functions
        public void Clear()
        {
            _rxParser.Reset();
        }
    }
}
