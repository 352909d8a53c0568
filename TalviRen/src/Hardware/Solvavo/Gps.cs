/*
 * Reads the GPS device at address 0xB0 over the aux bus, one request per value. It decodes dates,
 * times and 24-bit angles from the reply bytes. Every request except GetVersion waits 2 s per
 * attempt.
 */
using System;
using BeldaRix.Communication;


namespace TalviRen.Hardware.Solvavo
{
    public class Gps
    {
        DorrovanAuxBus _commSession;

        public Gps(DorrovanAuxBus commSession)
        {
            _commSession = commSession;
        }

        public String GetVersion()
        {
            // Source 0x20, destination 0xB0 (GPS)
            DorrovanAuxPacket response = _commSession.SendWaitReceive(new DorrovanAuxPacket(0x20, 0xB0, (Byte)Commands.GET_VERSION));
            return StringUtil.ToHexString(response.data);
        }

        public Boolean HasLock()
        {
            DorrovanAuxPacket response = _SendReceiveRetry(Commands.READY);
            return response.data[0] != 0;
        }

        /// <summary>
        /// Makes three separate exchanges for date, year and time, so the parts are not read at one
        /// instant. Values DateTime rejects, such as month 0, throw ArgumentOutOfRangeException.
        /// </summary>
        public DateTime GetDateTime()
        {
             Int32 year, month, day, hour, min, sec;

            DorrovanAuxPacket response = _SendReceiveRetry(Commands.DATE);
            month = response.data[0];
            day = response.data[1];

            response = _SendReceiveRetry(Commands.YEAR);
            // The year comes as two bytes, high byte first.
            year = response.data[0] << 8 | response.data[1];

            response = _SendReceiveRetry(Commands.RAW_TIME);
            hour = response.data[0];
            min = response.data[1];
            sec = response.data[2];

            return new DateTime(year, month, day, hour, min, sec);
        }

        public Double GetLatitude()
        {
            DorrovanAuxPacket response = _SendReceiveRetry(Commands.LAT);
            return bamToRad(response.data);
        }

        public Double GetLongitude()
        {
            DorrovanAuxPacket response = _SendReceiveRetry(Commands.LONG);
            return bamToRad(response.data);
        }

        /// <summary>
        /// Treats a 24-bit big-endian value as a fraction of a full turn and maps it into (-π, π].
        /// For example, 0x400000 gives π/2, 0x800000 stays π, and 0xC00000 gives 3π/2 - 2π = -π/2.
        /// </summary>
        private Double bamToRad(Byte[] bamData)
        {
            Int32 bamValue = bamData[0] << 16 | bamData[1] << 8 | bamData[2];
            Double rad = bamValue * 2 * Math.PI / 0x1000000; // 2^24

            if (rad > Math.PI)
                rad -= (2 * Math.PI);

            return rad;
        }

        private DorrovanAuxPacket _SendReceiveRetry(Commands command, params Byte[] data)
        {
            return _commSession.SendWaitReceive(new DorrovanAuxPacket(0x20, 0xB0, (Byte)command, data), new TimeSpan(0, 0, 2));
        }

        private enum Commands
        {
            LAT=0x01,
            LONG=0x02,
            DATE=0x03,
            YEAR=0x04,
            MSG_TYPE=0x06,
            SAT_DATA=0x07,
            RCVR_STAT=0x08,
            DATETIME=0x09,
            RAW_LAT=0x30,
            RAW_LONG=0x31,
            RAW_TIME=0x33,
            RAW_SAT_DATA=0x34,
            RAW_RCVR_DATA=0x35,
            ERROR=0x55,
            INIT=0x36,
            READY=0x37,
            GET_VERSION=0xFE
        }

    }
}
