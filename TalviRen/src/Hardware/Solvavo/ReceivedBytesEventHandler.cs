namespace TalviRen.Hardware.Solvavo
{
  // Implemented by client code to receive notifications
  // when any bytes are received.

  public delegate void ReceivedBytesEventHandler(byte[] bytes);
}
