using SyreLio.GMAS.EASComponents.MMCLibDotNET;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Interface for input parameters of internal actions
    /// </summary>
    public interface IInParam
    {
        /// <summary>
        /// Gets the command ID.
        /// </summary>
        /// <value>The command ID.</value>
        ushort CommandID
        {
            get;
        }

        /// <summary>
        /// Gets or sets the axis reference.
        /// </summary>
        /// <value>The axis reference.</value>
        ushort AxisReference
        {
            get;
            set;
        }

        string AxisName
        {
            get;
            set;
        }

        /// <summary>
        /// Serialises the command into the bytes that are sent.
        /// </summary>
        byte[] DataOut();

        string ToLog();
    }

    /// <summary>
    /// This is the reply side of an action. Sizeof gives the expected payload length for DataIn.
    /// </summary>
    public interface IOutParam
    {
        int Sizeof
        {
            get;
        }

        ushort Status
        {
            get;
        }

        short ErrorID
        {
            get;
        }

        /// <summary>
        /// Parses length bytes of data and returns whether parsing succeeded.
        /// </summary>
        bool DataIn(int length, byte[] data);

        /// <summary>
        /// This overload also reports the error and status values through the ref arguments.
        /// </summary>
        bool DataIn(int length, byte[] data, ref short error, ref ushort status);

        string ToLog();
    }

}
