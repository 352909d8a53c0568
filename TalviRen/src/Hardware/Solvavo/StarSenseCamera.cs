/*
 * Drives the camera at address 0xB4 over the aux bus. The sequence is: start an exposure, poll
 * PlateReady until processing is done, then fetch star centres through an extended exchange.
 * Calibration centroids and the version use ordinary requests, with _SendReceiveRetry choosing the
 * wait per command.
 */
using System;
using System.Collections.Generic;
using BeldaRix.Communication;
using NexAlign2PC;

namespace TalviRen.Hardware.Solvavo
{
    public class StarSenseCamera
    {
        public const Double WIDTH_RAD = 0.11868238913561441;
        public const Double HEIGHT_RAD = 0.08901179185171079;

        DorrovanAuxBus _comm;

        public StarSenseCamera(DorrovanAuxBus commSession)
        {
            _comm = commSession;
        }

        public void StartCapture()
        {
            StartCapture(1000);
        }

        public void StartCapture(Int32 exposureTimeMS)
        {
            // Sends the exposure as 16-bit big-endian milliseconds plus a zero byte, so 1000 ms
            // gives 03 E8 00. Bits above 16 are dropped.
            _SendReceiveRetry(StarSenseCommand.STARTCAPTURE, (Byte) (exposureTimeMS >> 8), (Byte)exposureTimeMS, (Byte)0x00);
        }

        public Boolean PlateReady(ref Int32 numStars)
        {
            // Bit 0 of the first data byte means ready. The second byte is the star count, which
            // is written to numStars even when the plate is not ready.
            DorrovanAuxPacket packet = _SendReceiveRetry(StarSenseCommand.PROCESSIMAGE, (Byte)0x00);
            numStars = packet.data[1];
            return (packet.data[0] & 1) != 0;
        }

        public void Reset()
        {
            _SendReceiveRetry(StarSenseCommand.RESET);
        }

        public List<StarListType> GetPlateList()
        {
            ExtendedAuxPacket responseExt;
            // Source 0x20, destination 0xB4 (camera), command 0x92 (centers list)
            _comm.SendWaitReceiveExtended(new DorrovanAuxPacket(0x20, 0xB4, 0x92), out responseExt);
            return _ToPlateList(responseExt.data);
        }

        public String GetVersion()
        {
            DorrovanAuxPacket response = _SendReceiveRetry(StarSenseCommand.VERSION);
            // Two bytes give "major.minor". Otherwise at least four bytes are needed, with the
            // last two read big-endian, so 01 02 01 00 gives "1.2.256".
            if (response.data.Length == 2)
            {
                return String.Format("{0}.{1}", response.data[0], response.data[1]);
            }
            else
            {
                Int32 subVersion = response.data[2] << 8 | response.data[3];
                return String.Format("{0}.{1}.{2}", response.data[0], response.data[1], subVersion);
            }
        }

        public void GetCalibratedCentroid(ref Int32 x, ref Int32 y)
        {
            DorrovanAuxPacket response = _SendReceiveRetry(StarSenseCommand.GETCENTERREF, (Byte)0x00);
            // Both values are 4 bytes in the host's byte order, as BitConverter reads them.
            x = BitConverter.ToInt32(response.data, 0);
            y = BitConverter.ToInt32(response.data, 4);
        }

        public void SetCalibratedCentroid(Int32 x, Int32 y)
        {
            // Packs eight centroid bytes in host byte order, followed by a trailing zero byte.
            Byte[] data = new Byte[9];
            Byte[] xData = BitConverter.GetBytes(x);
            Byte[] yData = BitConverter.GetBytes(y);

            Array.Copy(xData, 0, data, 0, 4);
            Array.Copy(yData, 0, data, 4, 4);
            data[8] = 0x00;
            _SendReceiveRetry(StarSenseCommand.SETCENTERREF, data);
        }

        private List<StarListType> _ToPlateList(Byte[] rawData)
        {
            List<StarListType> returnList = new List<StarListType>();
            // Each 8-byte record is two floats, X then Y, and a length that is not a multiple of 8
            // makes ToSingle throw at the tail. Intensity is the byte count from the record to the
            // end, so 24 bytes give 24, 16 and 8.
            for(int ptr = 0;ptr < rawData.Length;ptr += 8)
            {
                StarListType starPoint = new StarListType()
                    {
                        Xcen = BitConverter.ToSingle(rawData, ptr),
                        Ycen = BitConverter.ToSingle(rawData, ptr + 4),
                        Intensity = rawData.Length - ptr
                    };
                returnList.Add(starPoint);
            }

            return returnList;
        }

        private DorrovanAuxPacket _SendReceiveRetry(StarSenseCommand command, params Byte[] data)
        {
            // VERSION uses the bus default wait, PROCESSIMAGE 12 s, and every other command 8 s
            // per attempt.
            if (command == StarSenseCommand.VERSION)
                return _comm.SendWaitReceive(new DorrovanAuxPacket(0x20,
                    0xB4, (byte) command, data));
            else if (command == StarSenseCommand.PROCESSIMAGE)
                return _comm.SendWaitReceive(new DorrovanAuxPacket(0x20,
                    0xB4, (byte) command, data), new TimeSpan(0, 0, 12));
            else
                return _comm.SendWaitReceive(new DorrovanAuxPacket(0x20,
                    0xB4, (byte) command, data), new TimeSpan(0, 0, 8));
        }
    }
}
