/*
 * Adapts an AcrTcpConnection to the IComAcrServer_Channel interface, so callers written against
 * that interface can talk to the controller over TCP. Every call into the connection is made while
 * holding one shared lock. Connect also starts a background thread that polls for unread bytes and
 * raises DataWaiting until the connection reports it is down. GetACRCustom parses a
 * comma-separated list of P-prefixed numbers and reads each one as a float or a long, depending on
 * IsFloatParam. Several interface members either throw NotSupportedException or do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalviRen.ComWrappers;
using System.Threading;
using NLog;

namespace TalviRen.Hardware.Seldelio
{
    /// <summary>
    /// Presents the AcrTcpConnection at the interface of the legacy ComACRServer.dll
    /// ComWrapper. This is for compatibility for backwards compatibility with existing
    /// code
    /// </summary>
    public class ComAcrServerAdapter : IComAcrServer_Channel, IComAcrServerChannelEvents
    {
        /// <summary>
        /// The single connection that every member delegates to, set once by the constructor.
        /// </summary>
        private AcrTcpConnection _acr;
        Logger _log;
        /// <summary>
        /// Raised on the monitor thread, not the caller's thread, while _locker is held.
        /// </summary>
        public event DataWaitingEventHandler DataWaiting = null;
        public ComAcrServerAdapter() : this(new AcrTcpConnection())
        {
            
        }
        /// <summary>
        /// Serializes all use of _acr between caller threads and the monitor thread.
        /// </summary>
        private object _locker = new object();
        /// <summary>
        /// The connection is supplied by the caller, and the logger is fetched by the name
        /// "AcrComm".
        /// </summary>
        public ComAcrServerAdapter(AcrTcpConnection acrTcp)
        {
            _log = LogManager.GetLogger("AcrComm");
            _acr = acrTcp;
        }

        /// <summary>
        /// Started by Connect and ends once the connection is closed. Polls every 10 ms and raises
        /// DataWaiting on every pass while unread bytes remain.
        /// Handlers run inside the lock, so a handler can call Read on this thread because Monitor
        /// locks are reentrant. Calls from other threads block until the handler returns.
        /// </summary>
        private void DataWaitingMonitorThread()
        {
            // The connection state is checked under the lock, so the loop stops on the first pass
            // after IsConnected turns false.
            while(true)
            {
                lock (_locker)
                {
                    if(_acr.IsConnected)
                    {
                        if(_acr.NumAvailableBytes > 0)
                        {
                            DataWaiting?.Invoke();
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                // Sleeping outside the lock lets other threads take it between polls.
                Thread.Sleep(10);
            }
        }

        #region IComAcrServer_Channel members
        public string bstrVersion
        {
            get
            {
                return "AcrTcp 1.0";
            }
        }

        /// <summary>
        /// Must be set before Connect, because Connect passes this value to _acr.Connect.
        /// </summary>
        public string bstrIP { get; set; }

        /// <summary>
        /// The port cannot be read or set through this adapter, since both accessors throw.
        /// </summary>
        public int nPort
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }
        public bool isOffline
        {
            get
            {
                lock (_locker)
                {
                    return !_acr.IsConnected;
                }
            }
        }

        /// <summary>
        /// nTransport and nIndex are ignored. Each call starts a new monitor thread, and none is
        /// started if _acr.Connect throws.
        /// </summary>
        public void Connect(int nTransport, int nIndex)
        {
            lock(_locker)
            {
                _log.Info("Connecting to ACR controller at " + bstrIP);
                _acr.Connect(bstrIP);
                // The thread starts while the lock is held, so its first poll waits until Connect
                // returns. As a background thread, it does not keep the process alive.
                Thread monitor = new Thread(DataWaitingMonitorThread) { IsBackground = true };
                monitor.Start();
            }
        }

        /// <summary>
        /// The monitor thread ends on its next pass once the connection reports it is not
        /// connected.
        /// </summary>
        public void Disconnect()
        {
            lock (_locker)
            {
                _log.Info("Disconnecting from ACR controller");
                _acr.Disconnect();
            }
        }

        public bool TestConnect()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Example: "P100,p4096" parses to [100, 4096]. 100 falls in 0–4095, so it is read with
        /// GetFloat. 4096 is in no float range, so it is read with GetLong. The result is a boxed
        /// object[] whose entries are in request order.
        /// </summary>
        public object GetACRCustom(string bstrRequest)
        {
            _log.Trace(string.Format("GetACRCustom(\"{0}\")", bstrRequest));
            //Parse request
            string[] parts = bstrRequest.Split(',');
            List<int> paramList = new List<int>();
            if(parts.Length == 0)
            {
                throw new ArgumentException("No parameters specified in request");
            }
            int addr;
            foreach(string p in parts)
            {
                // An empty request splits into one empty part, so it is rejected here.
                if(p.Length < 2)
                {
                    throw new ArgumentException("Required parameter of form 'P[number]'");
                }
                // The lowercase comparison accepts both 'P' and 'p'.
                if(p.ToLower()[0] != 'p')
                {
                    throw new ArgumentException("Parameter ID must begin with a 'P'");
                }
                // int.Parse throws on a non-numeric or out-of-range remainder such as "P1a". All
                // parts are parsed before the lock is taken, so a bad entry fails before any
                // controller read.
                addr = int.Parse(p.Substring(1));
                paramList.Add(addr);
            }

            object[] result = new object[paramList.Count];
            lock (_locker)
            {
                for(int i=0 ; i<paramList.Count; i++)
                {
                    addr = paramList[i];
                    if(IsFloatParam(addr))
                    {
                        float val = _acr.GetFloat(addr);
                        result[i] = val;
                    }
                    else
                    {
                        int val = _acr.GetLong(addr);
                        result[i] = val;
                    }
                }
            }
            // The lambda defers building the string until trace logging is enabled.
            _log.Trace(() => "  Result: " + StringUtil.ArrayToString(result));
            return result;
        }

        public int GetParmAddr(int nParameter)
        {
            lock (_locker)
            {
                return _acr.GetParamAddress(nParameter);
            }
        }

        /// <summary>
        /// The type is cast through byte into the enum, and the count is truncated to a byte, so
        /// 300 becomes 44. The count is passed before the address.
        /// </summary>
        public object[] GetACRMemory(int nType, int nAddress, int nCount)
        {
            lock (_locker)
            {
                return _acr.PeekMemory((AcrTcpConnection.AcrType)(byte)nType, (byte)nCount, nAddress);
            }
        }

        public void SetACRMemory(int nType, int nAddress, object[] values)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Works on the arguments alone, without the connection or the lock. Example: group 5
        /// (binary 101) with index 2 gives 5&gt;&gt;2 = 1, so true; index 1 gives 2&amp;1 = 0, so
        /// false.
        /// </summary>
        public bool IsFlagSet(int group, int index)
        {
            return ((group >> index) & 0x01) == 1;
        }

        /// <summary>
        /// Returns whatever ASCII is buffered at this moment, which may be an empty or partial
        /// reply. The text is logged with escapes so control characters stay visible.
        /// </summary>
        public string Read()
        {
            lock(_locker)
            {
                var result = _acr.ReadAvailableAscii();
                _log.Trace(() => "Read ASCII: '" + StringUtil.ToPythonicEscapedString(result) + "'");
                return result;
            }
        }

        /// <summary>
        /// The text is logged before it is sent, so the trace shows the write even if _acr.Write
        /// throws.
        /// </summary>
        public void Write(string send)
        {
            lock(_locker)
            {
                _log.Trace(() => "Write ASCII: '" + StringUtil.ToPythonicEscapedString(send) + "'");
                _acr.Write(send);
            }
        }

        /// <summary>
        /// bFast is ignored. true sets the bit and false clears it.
        /// </summary>
        public void SetFlag(int nBit, bool bValue, bool bFast)
        {
            _log.Trace(() => string.Format("SetBit {0} = {1}", nBit, bValue));
            lock (_locker)
            {
                if (bValue)
                {
                    _acr.SetBit(nBit);
                }
                else
                {
                    _acr.ClearBit(nBit);
                }
            }
        }

        /// <summary>
        /// bFast is ignored, and the value goes straight to _acr.SetFloat.
        /// </summary>
        public void SetParmFloat(int nParam, float fValue, bool bFast)
        {
            _log.Trace(() => string.Format("SetFloat {0} = {1}", nParam, fValue));
            lock(_locker)
            {
                _acr.SetFloat(nParam, fValue);
            }
        }

        /// <summary>
        /// bFast is ignored, and the value goes straight to _acr.SetLong.
        /// </summary>
        public void SetParmLong(int nParam, int nValue, bool bFast)
        {
            _log.Trace(() => string.Format("SetLong {0} = {1}", nParam, nValue));
            lock (_locker)
            {
                _acr.SetLong(nParam, nValue);
            }
        }

        /// <summary>
        /// Does nothing, so callers that ping the controller always return at once.
        /// </summary>
        public void EthernetPing()
        {
        }

        /// <summary>
        /// Decides whether GetACRCustom reads a parameter as a float or a long. Each clause is a
        /// half-open range [low, high). For example, 6152–6155 are floats and 6156 is not. Negative
        /// numbers, numbers at or above 40000, and numbers in the gaps between ranges return false
        /// and are read as longs.
        /// </summary>
        public static bool IsFloatParam(int p)
        {
            return ((p >= 0 && p < 4096) ||
                    (p >= 6152 && p < 6156) ||
                    (p >= 6168 && p < 6172) ||
                    (p >= 6184 && p < 6188) ||
                    (p >= 6200 && p < 6204) ||
                    (p >= 6216 && p < 6220) ||
                    (p >= 6232 && p < 6236) ||
                    (p >= 6248 && p < 6252) ||
                    (p >= 6264 && p < 6268) ||
                    (p >= 6280 && p < 6284) ||
                    (p >= 6296 && p < 6300) ||
                    (p >= 6312 && p < 6316) ||
                    (p >= 6328 && p < 6332) ||
                    (p >= 6344 && p < 6348) ||
                    (p >= 6360 && p < 6364) ||
                    (p >= 6376 && p < 6380) ||
                    (p >= 6392 && p < 6396) ||
                    (p >= 6400 && p < 6656) ||
                    (p >= 7680 && p < 8208) ||
                    (p >= 8216 && p < 8248) ||
                    (p >= 8256 && p < 8464) ||
                    (p >= 8472 && p < 8504) ||
                    (p >= 8512 && p < 8720) ||
                    (p >= 8728 && p < 8760) ||
                    (p >= 8768 && p < 8976) ||
                    (p >= 8984 && p < 9016) ||
                    (p >= 9024 && p < 9232) ||
                    (p >= 9240 && p < 9272) ||
                    (p >= 9280 && p < 9488) ||
                    (p >= 9496 && p < 9528) ||
                    (p >= 9536 && p < 9744) ||
                    (p >= 9752 && p < 9784) ||
                    (p >= 9792 && p < 10000) ||
                    (p >= 10008 && p < 10040) ||
                    (p >= 10048 && p < 10256) ||
                    (p >= 10264 && p < 10296) ||
                    (p >= 10304 && p < 10512) ||
                    (p >= 10520 && p < 10552) ||
                    (p >= 10560 && p < 10768) ||
                    (p >= 10776 && p < 10808) ||
                    (p >= 10816 && p < 11024) ||
                    (p >= 11032 && p < 11064) ||
                    (p >= 11072 && p < 11280) ||
                    (p >= 11288 && p < 11320) ||
                    (p >= 11328 && p < 11536) ||
                    (p >= 11544 && p < 11576) ||
                    (p >= 11584 && p < 11792) ||
                    (p >= 11800 && p < 11832) ||
                    (p >= 11840 && p < 12048) ||
                    (p >= 12056 && p < 12088) ||
                    (p >= 12096 && p < 12288) ||
                    (p >= 12304 && p < 12392) ||
                    (p >= 12421 && p < 12426) ||
                    (p >= 12560 && p < 12648) ||
                    (p >= 12677 && p < 12682) ||
                    (p >= 12816 && p < 12904) ||
                    (p >= 12933 && p < 12938) ||
                    (p >= 13072 && p < 13160) ||
                    (p >= 13189 && p < 13194) ||
                    (p >= 13328 && p < 13416) ||
                    (p >= 13445 && p < 13450) ||
                    (p >= 13584 && p < 13672) ||
                    (p >= 13701 && p < 13706) ||
                    (p >= 13840 && p < 13928) ||
                    (p >= 13957 && p < 13962) ||
                    (p >= 14096 && p < 14184) ||
                    (p >= 14352 && p < 14440) ||
                    (p >= 14608 && p < 14696) ||
                    (p >= 14864 && p < 14952) ||
                    (p >= 15120 && p < 15208) ||
                    (p >= 15376 && p < 15464) ||
                    (p >= 15632 && p < 15720) ||
                    (p >= 15888 && p < 15976) ||
                    (p >= 16144 && p < 16232) ||
                    (p >= 16400 && p < 16640) ||
                    (p >= 16656 && p < 16896) ||
                    (p >= 16912 && p < 17152) ||
                    (p >= 17168 && p < 17408) ||
                    (p >= 17424 && p < 17664) ||
                    (p >= 17680 && p < 17920) ||
                    (p >= 17936 && p < 18176) ||
                    (p >= 18192 && p < 20480) ||
                    (p >= 20488 && p < 24576) ||
                    (p >= 24832 && p < 28672) ||
                    (p >= 28704 && p < 28928) ||
                    (p >= 28960 && p < 29184) ||
                    (p >= 29216 && p < 29440) ||
                    (p >= 29472 && p < 29696) ||
                    (p >= 29728 && p < 29952) ||
                    (p >= 29984 && p < 30208) ||
                    (p >= 30240 && p < 30464) ||
                    (p >= 30496 && p < 32768) ||
                    (p >= 33088 && p < 36864) ||
                    (p >= 37353 && p < 37376) ||
                    (p >= 37400 && p < 37424) ||
                    (p >= 37504 && p < 37632) ||
                    (p >= 37888 && p < 38144) ||
                    (p >= 38264 && p < 38272) ||
                    (p >= 38392 && p < 40000));
        }
        #endregion
    }
}
