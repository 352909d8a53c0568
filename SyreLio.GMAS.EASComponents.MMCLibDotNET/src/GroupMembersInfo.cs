using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    ///     This class holds the members details
    /// </summary>
    public class GroupMembersInfo
    {
        private readonly byte _num;
        private readonly string[] _axisNames;
        private readonly ushort[] _axisRefs;
        private readonly ushort[] _devIDs;

        public byte AxisNumber { get { return _num; } }
        public string[] AxisNames { get { return _axisNames; } }
        public ushort[] DeviceIDs { get { return _devIDs; } }
        public ushort[] AxisReferences { get { return _axisRefs; } }

        /// <summary>
        ///     Returns the axis name by num
        /// </summary>
        /// <param name="num"> Axis in the group number </param>
        /// <returns>The axis name</returns>
        public string GetAxisNameByNum(int num)
        {
            if (num < 0 || num >= _num)
            {
                return null;
            }
            return _axisNames[num];
        }

        /// <summary>
        ///     Returns the axis name by axis reference
        /// </summary>
        /// <param name="reference">Axis reference</param>
        /// <returns>The axis name</returns>
        public string GetAxisNameByReference(int reference)
        {
            if (reference < 0)
            {
                return null;
            }
            // The first match wins if two axes share a reference.
            for (var i = 0; i < _num; i++)
            {
                if (_axisRefs[i] == reference)
                {
                    return _axisNames[i];
                }
            }
            return null;
        }

        /// <summary>
        ///     Returns the axis name by device ID
        /// </summary>
        /// <param name="devID">Device ID</param>
        /// <returns>The axis name</returns>
        public string GetAxisNameByID(int devID)
        {
            if (devID < 0)
            {
                return null;
            }
            for (var i = 0; i < _num; i++)
            {
                if (_devIDs[i] == devID)
                {
                    return _axisNames[i];
                }
            }
            return null;
        }

        /// <summary>
        ///    CTOR
        /// </summary>
        /// <param name="AxisRefs"></param>
        /// <param name="DeviceIDs"></param>
        /// <param name="AxisNamesArray"></param>
        /// <param name="AxisNum"></param>
        public GroupMembersInfo(ushort[] AxisRefs, ushort[] DeviceIDs, byte[] AxisNamesArray, byte AxisNum)
        {
            _num = AxisNum;

            //name
            _axisNames = new string[_num];
            _axisRefs = new ushort[_num];
            _devIDs = new ushort[_num];
            // Names come in fixed 80-byte slots; axis i starts at byte i*80. Each name ends at its
            // first zero byte or at 80 characters. Bytes map to chars one to one, so only
            // single-byte text is read correctly. The array must hold at least AxisNum*80 bytes.
            for (int i = 0; i < _num; i++)
            {
                var sb = new StringBuilder();
                for (int j = 0; j < 80; j++)
                {
                    var cc = (char) AxisNamesArray[j + i*80];
                    if (cc == 0)
                    {
                        break;
                    }
                    sb.Append(cc);
                }
                _axisNames[i] = sb.ToString();
            }

            //refs
            for (int i = 0; i < _num; i++)
            {
                _axisRefs[i] = AxisRefs[i];
            }

            //devices
            for (int i = 0; i < _num; i++)
            {
                _devIDs[i] = DeviceIDs[i];
            }
        }
    }
}
