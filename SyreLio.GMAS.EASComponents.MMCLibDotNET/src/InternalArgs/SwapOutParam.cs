using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Timely deserialized response to the command.
    /// </summary>
    public abstract class SwapOutParam : SwappedParam, IOutParam
    {
        #region Abstract

        /// <summary>
        /// Size of the same structure in the target embedded code
        /// </summary>
        public abstract int Sizeof
        {
            get;
        }

        /// <summary>
        /// Status bits of the axis (will be 0 if the command has failed)
        /// </summary>
        public abstract ushort Status
        {
            get;
            protected set;
        }
        /// <summary>
        /// Error ID returned by the controller (0 = no error).
        /// On positive errors it's coded by the bit position.
        /// On negative errors it's a sequential number.
        /// </summary>
        public abstract short ErrorID
        {
            get;
            protected set;
        }

        /// <summary>
        /// Deserializer
        /// </summary>
        /// <param name="length">Resided length of the incoming data packet</param>
        /// <param name="data">Data to parse</param>
        /// <returns>false if unsuccessful</returns>
        public abstract bool DataIn(int length, byte[] data);

        #endregion

        #region Implementation - common operations

        /// <summary>
        /// Copies ErrorID and Status out only when parsing succeeds. On failure the ref arguments
        /// are left as they were.
        /// </summary>
        public virtual bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            if (DataIn(length, data))
            {
                error = ErrorID;
                status = Status;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the header to log.
        /// Should be  called only for the Internal messages!
        /// </summary>
        public virtual string ToLog()
        {
            return String.Format("Command response: Error {0}; Status {1};", ErrorID, Status);
        }

        #endregion
    }
}
