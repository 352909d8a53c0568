namespace TalviRen.Hardware.Solvavo
{
  // Implemented by client code to receive notifications
  // when a valid auxiliary packet is received.

  public delegate void PacketReceivedEventHandler(AuxPacket packet);

  // Implemented by client code to receive notifications
  // when any auxiliary packet is sent.

  public delegate void PacketSentEventHandler(AuxPacket packet);

  // Implemented by client code to receive notifications
  // when a new retry cycle begins.

  public delegate void RetryPacketExchangeEventHandler(int retryNumber, int maxRetryCount);
}
