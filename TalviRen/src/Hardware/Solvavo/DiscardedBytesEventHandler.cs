namespace TalviRen.Hardware.Solvavo
{
  // Implemented by users of auxiliary communication sessions
  // to be informed when a packet scan cycle discards some bytes
  // (e.g. because a SOM wasn't found within the selected read
  // buffer length)
  public delegate void DiscardedBytesEventHandler
       (AuxPacketScannerResult reason, int numBytesToDiscard);
}
