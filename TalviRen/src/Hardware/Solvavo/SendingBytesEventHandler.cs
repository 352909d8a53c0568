namespace TalviRen.Hardware.Solvavo
{
  // Implemented by client code to receive notifications
  // when any bytes are sent.

  public delegate void SendingBytesEventHandler(byte[] bytes);
}
