/*
 * Defines a disposable session on a named serial port that sends commands to addressed devices,
 * returns their response packets with retries, and exposes connection state and send and retry
 * counters.
 */
using System;
using NLog;

namespace TalviRen.Hardware.Solvavo {
  public interface ISolvavoCommSession : IDisposable {
    void Connect(string comPortName);
    void Disconnect();
    SolvavoPacket SendReceiveRetry(SolvavoAddress receiverAddress, SolvavoCommand command, int expectedResponsePayloadSizes, params byte[] dataBytes);
    SolvavoPacket SendReceiveRetry(SolvavoAddress receiverAddress, SolvavoCommand command, int[] expectedResponsePayloadSizes, params byte[] dataBytes);

    bool IsConnected { get; }
    int NumPacketsSent { get; }
    int TotalRetries { get; }
  }
}
