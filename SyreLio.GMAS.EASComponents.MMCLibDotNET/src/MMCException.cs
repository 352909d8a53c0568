/*
 * Carries one failed controller command: its command ID, destination, axis, library and controller
 * error codes, status and a copy of the outgoing bytes. The constructor is protected, so outside
 * code raises it through the static Throw, which first stores the codes as the connection's last
 * error through the handle and then throws. ToString turns the stored values into a multi-line
 * text report, and Message returns that same report. ErrorID merges the two error codes into one
 * number.
 */
using System;
using System.Net;
using System.Text;
using System.Globalization;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class MMCException : Exception
    {
        /// <summary>
        /// Each backing field is written only through a protected setter, so after construction
        /// only this class and derived classes can change it.
        /// </summary>
        private IDCommands commandID;
        private IPAddress destinationAddress;
        private string what;
        private string axisName;
        private LibraryErrors libraryError;
        private MMCErrors mmcError;
        private UInt16 status;
        private UInt16 axRef;
        /// <summary>
        /// Readonly, so it is set once in the constructor to a private copy or to null.
        /// </summary>
        private readonly byte[] data;

        /// <summary>
        /// Message returns the full formatted report, including the outgoing bytes and the stack
        /// trace.
        /// </summary>
        public override string Message
        {
            get { return ToString(); }
        }

        public IDCommands CommandID
        {
            get
            {
                return commandID;
            }
            protected set
            {
                commandID = value;
            }
        }
        public IPAddress DestinationAddress
        {
            get
            {
                return destinationAddress;
            }
            protected set
            {
                destinationAddress = value;
            }
        }

        public string What
        {
            get
            {
                return what;
            }
            protected set
            {
                what = value;
            }
        }

        public string AxisName
        {
            get
            {
                return axisName;
            }
            protected set
            {
                axisName = value;
            }
        }

        public LibraryErrors LibraryError
        {
            get
            {
                return libraryError;
            }
            protected set
            {
                libraryError = value;
            }
        }

        public MMCErrors MMCError
        {
            get
            {
                return mmcError;
            }
            protected set
            {
                mmcError = value;
            }
        }

        /// <summary>
        /// For the wrong-reply-type path used by the axis calls, MMCError is NC_OK, so ErrorID
        /// yields (int)LibraryErrors.MMC_LIB_DATA_ERR.
        /// </summary>
        public int ErrorID
        {
            get
            {
                // Controller error takes priority; the library error is reported only when the
                // controller reported NC_OK.
                return MMCError == MMCErrors.NC_OK ? (int)LibraryError : (int)MMCError;
            }
        }

        public UInt16 Status
        {
            get
            {
                return status;
            }
            protected set
            {
                status = value;
            }
        }

        public UInt16 AxisRef
        {
            get
            {
                return axRef;
            }
            protected set
            {
                axRef = value;
            }
        }

        /// <summary>
        /// Returns the stored array itself, so a caller that edits it also changes what ToString
        /// prints.
        /// </summary>
        public byte[] OutGoingData { get { return data; } }

        /// <summary>
        /// Records the command, errors and status as the connection's last error before throwing,
        /// so they can be read back through the handle afterwards.
        /// </summary>
        public static void Throw(int hndl, string msg, UInt16 command, IPAddress destination, string axisName, ushort axisRef, LibraryErrors lbErr, MMCErrors errid = MMCErrors.NC_OK, UInt16 status = 0, byte[] data = null, Exception innerException = null)
        {
            // These calls run before the exception is built and thrown, so the last-error values
            // on the handle are set even if a caller catches and drops the exception.
            MMCConnection.SetLastErrorCommand(hndl, (IDCommands)command);
            MMCConnection.SetLastLibraryError(hndl, lbErr);
            MMCConnection.SetLastMMCError(hndl, errid);
            MMCConnection.SetLastStatus(hndl, status);

            // The UInt16 command is cast to IDCommands; a number with no named member keeps its
            // numeric value.
            throw new MMCException(msg, (IDCommands)command, destination, axisName, axisRef, lbErr, errid, status, data, innerException);
        }

        /// <summary>
        /// The base text is always "MMCException", but Message is overridden, so readers of Message
        /// get the full report instead; innerException is passed on as InnerException.
        /// </summary>
        protected MMCException(string msg, IDCommands command, IPAddress destination, string axisName, ushort axisRef, LibraryErrors lbErr, MMCErrors errid,  UInt16 status, byte[] outdata , Exception innerException = null)
            : base("MMCException", innerException)
        {
            What = msg;
            AxisName = axisName;
            AxisRef = axisRef;
            MMCError = errid;
            LibraryError = lbErr;
            Status = status;
            CommandID = command;
            DestinationAddress = destination;
            // Copies the outgoing bytes so later changes to the caller's buffer do not alter the
            // report.
            if (outdata == null)
            { data = null; }
            else
            {
                data = new byte[outdata.Length];
                outdata.CopyTo(data, 0);
            }
        }
        public override string ToString()
        {
            // A null destination prints as "Unknown Address" instead of failing.
            string destinationAsString = DestinationAddress != null ? DestinationAddress.ToString() : "Unknown Address";

            // AxisRef and Status use the invariant culture, so the digits do not change with the
            // thread's culture; the two error enums print through their own ToString, by member
            // name where one exists.
            StringBuilder builder = new StringBuilder(string.Format("{0} on IP = {1}\n:Axis {2} :AxisRef = {3}\nFailed on Command {4} \n:LibraryError = {5} :MMCError = {6} :MMCStatus = {7}",
                                                                    What, destinationAsString, AxisName, AxisRef.ToString(CultureInfo.InvariantCulture), IDCommandsHelper.GetCommandName(CommandID), LibraryError, MMCError, Status.ToString(CultureInfo.InvariantCulture)));

            if (OutGoingData != null)
            {
                // With three outgoing bytes this writes "Outgoing Data Size = 3", then each byte
                // followed by one space, leaving a trailing space.
                builder.AppendFormat("\nOutgoing Data Size = {0}\n Outgoing Data = ", OutGoingData.Length);
                for (int i = 0; i < OutGoingData.Length; ++i)
                {
                    // Each byte is printed as two hex digits, for example 10 as "0A".
                    builder.AppendFormat("{0} ", OutGoingData[i].ToString("X2"));
                }
            }

            // StackTrace is empty until the exception has been thrown, so a report built before
            // throwing omits this section.
            if (!string.IsNullOrEmpty(StackTrace))
            {
                builder.AppendLine();
                builder.AppendLine("StackTrace:");
                // Splitting on '\n' alone leaves any '\r' at the end of a row; each row is then
                // written with a leading tab and its own newline.
                var stackRows = StackTrace.Split('\n');
                if (stackRows != null && stackRows.Length > 0)
                {
                    foreach (var row in stackRows)
                    {
                        builder.AppendFormat("\t{0}\n", row);
                    }
                }
            }
            // The report ends with a newline when the stack trace section is present and without
            // one otherwise.
            return builder.ToString();
        }
    }
}
