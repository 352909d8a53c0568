using System;

namespace TalviRen.Hardware
{
    /// <summary>
    /// A byte stream to a device (serial port or TCP socket) that the comm sessions read and write.
    /// </summary>
    public interface ICommunicator : IDisposable
    {
        bool IsOpen { get; }
        int ReadTimeoutMsec { get; set; }
        int WriteTimeoutMsec { get; set; }
        int BytesToRead { get; }
        bool RtsEnable { get; set; }
        bool CtsHolding { get; }
        void Open();
        void Close();
        int Read(byte[] buffer, int offset, int length);
        void Write(byte[] buffer, int offset, int length);
    }
}
