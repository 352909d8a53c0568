using System;

namespace TalviRen.Hardware.Solvavo
{
  // An instance of this interface represents a stream of communication to and
  // from a single auxiliary device, using a single COM port.
  public interface IAuxCommSession : IDisposable
  {
    // Connects to a specified COM port
    void Connect(String comPortName);

    // Closes the communication channel
    void Disconnect();

    // Starts a send/response/retry cycle.
    AuxPacket SendReceiveRetry(AuxAddress receiverAddress, GenericAuxCommand command,
                    int expectedResponsePayloadSizes, params byte[] dataBytes);

    // Supports passing an array of acceptable response sizes.
    AuxPacket SendReceiveRetry(AuxAddress receiverAddress,   // aux addr
                    GenericAuxCommand command,       // command code
                    int[] expectedResponsePayloadSizes, // expected payload sizes
                    params byte[] dataBytes);          // optional payload bytes

    // True if port is open
    bool IsConnected { get; }

    // Get statistics about comm sessions...

    // total PacketsSent, some of which were retried
    int NumPacketsSent { get;}
    /// <summary>
    /// Counts retries across all packets sent, so it can exceed NumPacketsSent.
    /// </summary>
    int TotalRetries {get;}

    /// <summary>
    /// Timeout for reading a response packet, in milliseconds.
    /// </summary>
    int PacketReadTimeoutMsec{get; set;}
  }
}
