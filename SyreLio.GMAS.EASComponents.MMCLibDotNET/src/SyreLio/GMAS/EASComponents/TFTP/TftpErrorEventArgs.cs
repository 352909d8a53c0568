/*
 * Carries a TFTP error code as event data and maps each code to a fixed English message through a
 * static lookup that needs no instance.
 */
using System;
using SyreLio.GMAS.EASComponents.MMCLibDotNET;

namespace SyreLio.GMAS.EASComponents.TFTP
{
    public class TftpErrorEventArgs : EventArgs
    {
        public TftpErrorType TftpError;

        public static string TranslateTftpError(TftpErrorType error)
        {
            switch (error)
            {
                case TftpErrorType.FileNotFound: return "File not found";
                case TftpErrorType.AccessViolation: return "Access violation";
                case TftpErrorType.DiskFull: return "Disk full or allocation exceeded";
                case TftpErrorType.IllegalOperation: return "Illegal TFTP operation";
                case TftpErrorType.UnknownTransferID: return "Unknown transfer ID";
                case TftpErrorType.FileAlreadyExists: return "File already exists";
                case TftpErrorType.NoSuchUser: return "No such TFTP user";
                // Any value not matched above falls back to this generic text, so the method
                // always returns a message and never null.
                default: return "TFTP error";
            }
        }
    }
}
