/*
 * Parses a reply that carries a controller's network settings into IP address, subnet mask,
 * gateway and MAC address fields, plus an error ID. ResponseFound records whether the most recent
 * parse succeeded.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;
namespace DraleLix.GMAS.MMCLibDotNET.InternalArgs
{       
    public class MaestroDetailsOutParams : SwapOutParam
    {        
        public IPAddress MaestroIp;
        public IPAddress Subnet;
        public IPAddress Gateway;
        public PhysicalAddress MacAddr;

        // ReSharper disable once InconsistentNaming
        private bool _responseFound;

        public bool ResponseFound { get { return _responseFound; } }

        /// <summary>
        /// Reports zero because the reply is not checked against a struct size, only against the
        /// 48-byte minimum in DataIn.
        /// </summary>
        public override int Sizeof
        {
            get { return 0;}
        }

        public override ushort Status
        {
            get;
            protected set;
        }

        public override short ErrorID
        {
            get;
            protected set;
        }

        /// <summary>
        /// Only the array's own length is checked, not the length argument; 48 bytes cover the
        /// highest offset read, which is 45. Status is never set here.
        /// </summary>
        public override bool DataIn(int length, byte[] bytes)
        {
            if (bytes == null || bytes.Length < 48)
            {
                _responseFound = false;
                return false;
            }

            MaestroIp = new IPAddress(new[] { bytes[20], bytes[21], bytes[22], bytes[23] });
            Subnet = new IPAddress(new[] { bytes[38], bytes[39], bytes[40], bytes[41] });
            Gateway = new IPAddress(new[] { bytes[42], bytes[43], bytes[44], bytes[45] });
            MacAddr = new PhysicalAddress(new[] { bytes[14], bytes[15], bytes[16], bytes[17], bytes[18], bytes[19] });
            ErrorID = swap(BitConverter.ToInt16(bytes, 8));

            _responseFound = true;
            return true;
        }

        /// <summary>
        /// The error and status references are not written, so callers see them unchanged.
        /// </summary>
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            return DataIn(length, data);
        }
    }
}
