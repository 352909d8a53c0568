/*
 * Base for every outgoing request. Each instance takes a sequence number from a counter shared by
 * all subclasses and carries an axis reference and name; subclasses supply CommandID and DataOut.
 * PutHeader fills the common 8-byte header in target byte order. ToLog describes the command and
 * names the axis only when the command id maps to the axis-related mask.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{

    public abstract class SwapInParam: SwappedParam, IInParam
    {
        /// <summary>
        /// Static, so all request types draw from one sequence; it starts at 1.
        /// </summary>
        protected static ushort _globalNumerator = 1;

        private ushort _axRef;
        /// <summary>
        /// Axis reference; zero for general requests
        /// </summary>
        public ushort AxisReference
        {
            get
            {
                return _axRef;
            }
            set
            {
                _axRef = value;
            }
        }

        private string _axName;
        /// <summary>
        /// Axis name
        /// </summary>
        public string AxisName
        {
            get
            {
                return _axName;
            }
            set
            {
                _axName = value;
            }
        }

        private ushort _numerator;
        public ushort Numerator
        {
            get { return _numerator; }
            set { _numerator = value; }
        }

        #region Abstract

        /// <summary>
        /// CmdID
        /// </summary>
        public abstract ushort CommandID
        {
            get;
        }

        /// <summary>
        /// The serializer itself
        /// </summary>
        /// <returns>Serialized data</returns>
        public abstract byte[] DataOut();

        #endregion

        #region Common operations

        /// <summary>
        /// Each construction hands out the current counter value, then advances it. The ushort
        /// increment wraps 65535 to 0 and 0 is skipped, so numbers cycle through 1..65535. Example:
        /// once 65535 is assigned, the counter becomes 0 and is bumped to 1.
        /// </summary>
        protected SwapInParam()
        {
            _numerator = _globalNumerator;
            _globalNumerator++; //Natural overflow
            if (_globalNumerator == 0)
            {
                _globalNumerator++;
            }
        }

        /// <summary>
        /// Writes command id at 0, sequence number at 2, length at 4 and axis reference at 6, each
        /// as two bytes in target order. length is the payload size without these 8 bytes, and data
        /// must hold at least 8 bytes.
        /// </summary>
        public void PutHeader(byte[] data, short length)
        {
            ushort w = swap(CommandID);
            short l = swap(length); 
            ushort r = swap(AxisReference);
            ushort n = swap(Numerator);

            System.BitConverter.GetBytes(w).CopyTo(data, 0);
            System.BitConverter.GetBytes(n).CopyTo(data, 2);
            System.BitConverter.GetBytes(l).CopyTo(data, 4);
            System.BitConverter.GetBytes(r).CopyTo(data, 6);

        }

        /// <summary>
        /// Use this in the internal messages (when CID says that the axis refernce exists)
        /// </summary>
        public virtual string ToLog()
        {
            string name =IDCommandsHelper.GetCommandName(CommandID);
            // Commands outside the axis-related mask are logged by name only. Axis-related
            // commands add the axis reference, plus the name when one is set.
            if (IDCommandsHelper.GetCommandMask(CommandID) != ConnectionMasks.MSG_FUNC_ID_AXIS_RELATE_MASK)
            {
                return "Command " + name + ";";
            }
            else if (!String.IsNullOrEmpty(AxisName))
            {
                return String.Format("Command {0} is sent to the axis #{1} ({2});", name, AxisReference, AxisName);
            }
            else
            {
                return String.Format("Command {0} is sent to the axis #{1};", name, AxisReference);
            }
        }

        #endregion
    }
}
