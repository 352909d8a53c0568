/*
 * Represents one packet of a serial object-access protocol, used both to build outgoing packets
 * and to assemble incoming ones byte by byte. The static Create methods set the type and data
 * directly. ToBytes frames a binary packet as start code, length minus one, data and a two-byte
 * CRC, and an ASCII packet as text followed by a carriage return. On receipt, AddByte drives a
 * state machine through the _saw flags until IsPacketFinished; HasGoodCrc then compares the
 * received CRC with the one tracked over the incoming bytes. Accessors read the data either as
 * object IDs or as big-endian fixed-point values in I24, I48, F24, F48 or REAL form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TalviRen.Hardware.Seldelio {

    public class C3Packet {
        /// <summary>
        /// Set by ParseStartCode on the first received byte, or by CreateBinaryPacket.
        /// </summary>
        public C3PacketType PacketType { get; private set; }
        /// <summary>
        /// Decodes the data bytes as UTF-8. For an ASCII packet this is the command text, including
        /// its start character and without the carriage return.
        /// </summary>
        public string AsciiCommand { get { return System.Text.Encoding.UTF8.GetString(_data.ToArray()); } }
        /// <summary>
        /// Every byte passed to AddByte, in arrival order, including the length and CRC bytes.
        /// </summary>
        public List<byte> ReceivedBytes = new List<byte>();

        /// <summary>
        /// Parsing state for AddByte: each flag marks one field as already consumed, and together
        /// the flags decide where the next byte goes.
        /// </summary>
        bool _sawPacketType = false, _sawCarriageReturn = false;
        List<byte> _data = new List<byte>();
        bool _sawDataLength = false;
        int _dataLength = 0;
        bool _sawCrcHi = false;
        byte _crcHi = 0;
        bool _sawCrcLo = false;
        byte _crcLo = 0;
        /// <summary>
        /// Accumulates a CRC over the start code, length byte and data as they arrive, but not over
        /// the two CRC bytes, so it can be compared with ReceivedCrc.
        /// </summary>
        Compax3Crc16 _crcTracker = new Compax3Crc16();

        public C3Packet() {
        }

        /// <summary>
        /// Records the data count in _dataLength, which ToBytes writes as the count minus one.
        /// </summary>
        public static C3Packet CreateBinaryPacket(C3PacketType type, IEnumerable<byte> data) {
            C3Packet packet = new C3Packet();
            packet.PacketType = type;
            packet._data.AddRange(data);
            packet._dataLength = packet._data.Count;
            return packet;
        }

        /// <summary>
        /// Each requested object takes three bytes: index high, index low, subindex. Two objects
        /// therefore give six data bytes.
        /// </summary>
        public static C3Packet CreateReadObjectPacket(params C3ObjectId[] objects) {
            return CreateBinaryPacket(C3PacketType.ReadObject, FlattenObjectList(objects));
        }

        public static C3Packet CreateReadResponsePacket(byte[] responseBytes) {
            return CreateBinaryPacket(C3PacketType.ReadResponse, responseBytes);
        }

        /// <summary>
        /// The write payload is the 3-byte object ID followed directly by the value bytes.
        /// WriteObjectId and WriteObjectValue later split the payload at offset 3.
        /// </summary>
        public static C3Packet CreateWriteObjectPacket(C3ObjectId objectId, IEnumerable<byte> valueBytes) {
            List<byte> objectData = new List<byte>();
            objectData.Add(objectId.IndexHi);
            objectData.Add(objectId.IndexLo);
            objectData.Add(objectId.Subindex);
            objectData.AddRange(valueBytes);
            return CreateBinaryPacket(C3PacketType.WriteObject, objectData);
        }

        public static C3Packet CreatePosAckPacket() {
            // Both acknowledgement types carry exactly two data bytes: zeros for a positive one,
            // and the caller's error code for a negative one.
            return CreateBinaryPacket(C3PacketType.PosAck, new byte[] { 0x00, 0x00 });
        }

        public static C3Packet CreateNegAckPacket(byte errorHi, byte errorLo) {
            return CreateBinaryPacket(C3PacketType.NegAck, new byte[] { errorHi, errorLo });
        }

        static List<byte> FlattenObjectList(C3ObjectId[] objects) {
            List<byte> bytes = new List<byte>();
            foreach (C3ObjectId id in objects) {
                bytes.Add(id.IndexHi);
                bytes.Add(id.IndexLo);
                bytes.Add(id.Subindex);
            }
            return bytes;
        }

        /// <summary>
        /// Bytes must be fed in arrival order. Adding a byte throws once the packet is complete, so
        /// callers check IsPacketFinished and start a new C3Packet for the next frame.
        /// </summary>
        public void AddByte(byte b) {
            ReceivedBytes.Add(b);
            if (!_sawPacketType) {
                // The first byte chooses ASCII or binary handling.
                ParseStartCode(b);
                _crcTracker.AddByte(b);
                _sawPacketType = true;
            } else if (this.PacketType == C3PacketType.Ascii) {
                if (_sawCarriageReturn) {
                    throw new Exception("Tried to add byte to already-completed ASCII packet");
                }
                // The carriage return ends an ASCII packet and is not stored in the data.
                if (b == 0x0D) {
                    _sawCarriageReturn = true;
                } else {
                    _data.Add(b);
                }
            } else {
                // The length byte is one less than the data count: 0 means one data byte follows,
                // and 255 means 256.
                if (!_sawDataLength) {
                    // Data length is always sent as actual count minus one.
                    _dataLength = b + 1;
                    _crcTracker.AddByte(b);
                    _sawDataLength = true;
                } else if (_data.Count < _dataLength) {
                    // Data bytes are taken until the declared count is reached; the next two bytes
                    // are then the CRC, high byte first.
                    _data.Add(b);
                    _crcTracker.AddByte(b);
                } else if (!_sawCrcHi) {
                    _crcHi = b;
                    _sawCrcHi = true;
                } else if (!_sawCrcLo) {
                    _crcLo = b;
                    _sawCrcLo = true;
                } else {
                    throw new Exception("Tried to add byte to already-completed packet");
                }
            }

        }

        /// <summary>
        /// ASCII packets end on a carriage return and binary ones after the CRC low byte, so a
        /// packet holding only its start byte is unfinished.
        /// </summary>
        public bool IsPacketFinished {
            get {
                if (!_sawPacketType) {
                    return false;
                } else if (PacketType == C3PacketType.Ascii) {
                    return _sawCarriageReturn;
                } else {
                    return _sawCrcLo; // CRC is the last thing in the packet.
                }
            }
        }

        public ushort ReceivedCrc {
            get {
                if (_sawCrcHi && _sawCrcLo) {
                    // The CRC is read high byte first: 0x12 then 0x34 gives 0x1234.
                    ushort result = (ushort)(_crcHi << 8 | _crcLo);
                    return result;
                } else {
                    throw new Exception("Cannot retrieve CRC of incomplete or ASCII packet");
                }
            }
        }

        public ushort CalculatedCrc {
            get {
                return _crcTracker.Crc;
            }
        }

        /// <summary>
        /// Meaningful only once the packet is finished; on an incomplete binary packet, ReceivedCrc
        /// throws.
        /// </summary>
        public bool HasGoodCrc {
            get {
                if (PacketType == C3PacketType.Ascii) {
                    throw new Exception("Can't check CRC on ASCII packet");
                }
                return (ReceivedCrc == CalculatedCrc);
            }
        }

        /// <summary>
        /// Treats the data as a sequence of 3-byte object IDs, the same layout FlattenObjectList
        /// writes. Data whose length is not a multiple of three is rejected.
        /// </summary>
        public List<C3ObjectId> ReadObjects {
            get {
                // Parse the data as a Read Objects packet.
                if (_data.Count % 3 != 0) {
                    throw new Exception("RdObj data array not divisible by 3");
                }
                List<C3ObjectId> objects = new List<C3ObjectId>();
                for (int i = 0; i < _data.Count; i += 3) {
                    byte indexHi = _data[i + 0];
                    byte indexLo = _data[i + 1];
                    byte sub = _data[i + 2];
                    C3ObjectId obj = new C3ObjectId(indexHi, indexLo, sub);
                    objects.Add(obj);
                }
                return objects;
            }
        }

        /// <summary>
        /// Reads the ID from the first three data bytes; shorter data makes the list indexer throw.
        /// </summary>
        public C3ObjectId WriteObjectId {
            get {
                byte indexHi = _data[0];
                byte indexLo = _data[1];
                byte sub = _data[2];
                return new C3ObjectId(indexHi, indexLo, sub);
            }
        }

        /// <summary>
        /// Returns everything after the 3-byte ID; with fewer than three data bytes, GetRange
        /// throws.
        /// </summary>
        public List<byte> WriteObjectValue {
            get {
                return _data.GetRange(3, _data.Count - 3);
            }
        }

        public List<byte> ToBytes() {
            List<byte> result = new List<byte>();
            // ASCII frames have no length byte or CRC; they are just the text followed by a
            // carriage return.
            if (PacketType == C3PacketType.Ascii) {
                result.AddRange(_data);
                result.AddRange(Encoding.ASCII.GetBytes("\r"));
            } else {
                // The start code is the PacketType value cast to a byte. The length byte that
                // follows is the count minus one, matching AddByte, which adds one back: four data
                // bytes go out with length byte 3.
                result.Add((byte)PacketType);

                // Data length is always sent as actual count minus one.
                result.Add((byte)(_dataLength - 1));

                // Append data bytes.
                result.AddRange(_data);

                // Calculate CRC and append it.
                Compax3Crc16 crcTracker = new Compax3Crc16();
                // The CRC is computed over the start code, length byte and data, the same bytes
                // AddByte feeds to its tracker on receipt. It is appended high byte first.
                crcTracker.AddBytes(result.ToArray());
                result.Add(crcTracker.HighByte);
                result.Add(crcTracker.LowByte);
            }
            return result;
        }

        public override string ToString() {
            if (PacketType == C3PacketType.Ascii) {
                return String.Format("ASCII: {0}", Encoding.ASCII.GetString(_data.ToArray()));
            } else if (PacketType == C3PacketType.ReadObject) {
                StringBuilder objectString = new StringBuilder();
                foreach (C3ObjectId obj in ReadObjects) {
                    objectString.Append(obj.ToString() + " (" + C3ObjectDescriptions.Get(obj)?.ToString() + ")  ");
                }

                return String.Format("RdObj: {0}", objectString.ToString());
            } else if (PacketType == C3PacketType.WriteObject) {
                C3Object targetObject = C3ObjectDescriptions.Get(WriteObjectId);

                // Show value the way it'll usually be viewed by the application.
                string valueString;
                // Any decoding error, such as a value of the wrong length for the object's type,
                // is shown as the exception message instead of stopping the formatting.
                try {
                    valueString = GetValue(targetObject.DataType).ToString();
                } catch (Exception ex) {
                    valueString = ex.Message;
                }

                return String.Format(String.Format("WrObj: {0} = {1} {2}={3} ({4})",
                    WriteObjectId,
                    StringUtil.ToHexString(WriteObjectValue),
                    targetObject?.DataType, valueString,
                    targetObject?.ToString()));
            } else if (PacketType == C3PacketType.ReadResponse) {
                StringBuilder sb = new StringBuilder();
                sb.Append("RdRsp: ");
                sb.Append(StringUtil.ToHexString(_data));
                sb.Append(", ");

                // Only lengths that fit a type are decoded: three bytes are shown as I24 and F24,
                // and six bytes as I48, F48 and REAL.
                if (_data.Count == 3) {
                    sb.Append($"I24={I24Value} F24={F24Value}");
                }
                if (_data.Count == 6) {
                    sb.Append($"I48={I48Value} F48={F48Value} REAL={RealValue}");
                }

                return sb.ToString();
            } else if (PacketType == C3PacketType.PosAck) {
                return String.Format("PosAk: {0}", StringUtil.ToHexString(_data));
            } else if (PacketType == C3PacketType.NegAck) {
                return String.Format("NegAk: {0}", StringUtil.ToHexString(_data));
            } else {
                return String.Format("(UNKNOWN PACKET TYPE)");
            }
        }

        /// <summary>
        /// Guard for the typed value getters, which read ValueData and therefore need a packet type
        /// that carries a value.
        /// </summary>
        void MustBeWriteObjOrReadResponse() {
            if (this.PacketType != C3PacketType.ReadResponse &&
                this.PacketType != C3PacketType.WriteObject) {
                throw new InvalidOperationException("This can only be called on a ReadResponse or WriteObject packet. Current packet type is: " + this.PacketType.ToString());
            }
        }

        /// <summary>
        /// For a ReadResponse the whole data is the value; for a WriteObject the 3-byte object ID
        /// is stripped first.
        /// </summary>
        public byte[] ValueData {
            get {
                if (PacketType == C3PacketType.ReadResponse) {
                    return _data.ToArray();
                } else if (PacketType == C3PacketType.WriteObject) {
                    return WriteObjectValue.ToArray();
                } else {
                    throw new InvalidOperationException("ValueData can only be called on a ReadResponse or WriteObject packet. Current packet type is: " + this.PacketType.ToString());
                }
            }
        }

        public int I24Value {
            get {
                MustBeWriteObjOrReadResponse();
                // I24Value checks the length itself because BytesToI24 does not. F24, I48, F48 and
                // REAL rely on the length checks inside their converters.
                if (ValueData.Length != 3) {
                    throw new Exception("Expected 3 bytes for I24 value, but got: " + StringUtil.ToHexString(this.ValueData));
                }
                return BytesToI24(this.ValueData);
            }
        }

        public long I48Value {
            get {
                MustBeWriteObjOrReadResponse();
                return BytesToI48(this.ValueData);
            }
        }

        public double F24Value {
            get {
                MustBeWriteObjOrReadResponse();
                return BytesToF24(this.ValueData);
            }
        }

        public double F48Value {
            get {
                MustBeWriteObjOrReadResponse();
                return BytesToF48(this.ValueData);
            }
        }

        public double RealValue {
            get {
                MustBeWriteObjOrReadResponse();
                return BytesToRealValue(this.ValueData);
            }
        }

        /// <summary>
        /// String and address types, and any type not listed, return the raw bytes, which only a
        /// ReadResponse packet can supply.
        /// </summary>
        public object GetValue(C3DataType dataType) {
            switch (dataType) {
                case C3DataType.ASTR:
                case C3DataType.OSTR:
                case C3DataType.ADR:
                    return ReadResponseRawValue;
                case C3DataType.F24:
                    return F24Value;
                case C3DataType.F48:
                    return F48Value;
                case C3DataType.I24:
                    return I24Value;
                case C3DataType.I48:
                    return I48Value;
                case C3DataType.REAL:
                    return RealValue;
                default:
                    return ReadResponseRawValue;
            }
        }

        public byte[] ReadResponseRawValue {
            get {
                if (this.PacketType != C3PacketType.ReadResponse) {
                    throw new InvalidOperationException("Can only get ReadResponseRawValue for a ReadResponse packet");
                }
                return this._data.ToArray();
            }
        }

        /// <summary>
        /// Reads three bytes big-endian starting at offset: 0x01, 0x02, 0x03 give 0x010203 = 66051.
        /// </summary>
        public static int BytesToI24Unsigned(IList<byte> bytes, int offset = 0) {
            return bytes[0 + offset] << 16 | bytes[1 + offset] << 8 | bytes[2 + offset];
        }

        public static int BytesToI24(IList<byte> bytes) {
            return BytesToI24(bytes, 0);
        }

        public static int BytesToI24(IList<byte> bytes, int offset) {
            // Convert to positive int
            int result = BytesToI24Unsigned(bytes, offset);

            // Convert to negative
            if (result >= (1<<23)) {
                // This is 24-bit two's complement. FF FF FE reads as 16777214, which is at least
                // 2^23, so 2^24 is subtracted to give -2.
                result = result - (1 << 24);
            }
            return result;
        }

        public static byte[] I24ToBytes(int value) {
            // The limits are the signed 24-bit range, -2^23 to 2^23-1.
            if (value > 8388607 || value < -8388608) {
                throw new ArgumentOutOfRangeException(String.Format("Value cannot be represented as I24: {0}",value));
            }

            // Adjust negative value to the proper I24 representation.
            if (value < 0) {
                // Adding 2^24 gives the unsigned bit pattern: -2 becomes 16777214, which is
                // written as FF FF FE.
                value += (1 << 24);
            }

            byte[] result = new byte[3];
            result[0] = (byte)((value >> (8 * 2)) & 0xFF);
            result[1] = (byte)((value >> 8) & 0xFF);
            result[2] = (byte)(value & 0xFF);
            return result;
        }

        public static long BytesToI48(IList<byte> ValueData) {
            // Convert to positive int
            long result = BytesToI48Unsigned(ValueData);

            // Convert to negative
            if (result >= (1L << 47)) {
                // Subtracting 2^47 twice removes 2^48, the 48-bit two's complement step; six FF
                // bytes give -1.
                result = result - (1L << 47) - (1L << 47);
            }
            return result;
        }

        static long BytesToI48Unsigned(IList<byte> ValueData) {
            if (ValueData.Count != 6) {
                throw new Exception("Expected 6 bytes for I48 value, but got: " + StringUtil.ToHexString(ValueData));
            }
            // The six bytes are read as two big-endian 24-bit halves, with the first half as the
            // high one.
            long highBits = BytesToI24Unsigned(ValueData, 0);
            long lowBits = BytesToI24Unsigned(ValueData, 3);
            long value = highBits << 24 | lowBits;
            return value;
        }

        public static byte[] I48ToBytes(long value) {
            // The bounds are the signed 48-bit range, -2^47 to 2^47-1. Negative values get 2^48
            // added before the bytes are taken, most significant first.
            if (value > 0x7FFFFFFFFFFF || value < -140737488355328) {
                throw new Exception(String.Format("Value out of range for I48 representation: {0}", value));
            }

            // Adjust negative value to the proper I48 representation.
            if (value < 0) {
                value += 281474976710656;
            }

            byte[] result = new byte[6];
            result[0] = (byte)((value >> 8 * 5) & 0xFF);
            result[1] = (byte)((value >> 8 * 4) & 0xFF);
            result[2] = (byte)((value >> 8 * 3) & 0xFF);
            result[3] = (byte)((value >> 8 * 2) & 0xFF);
            result[4] = (byte)((value >> 8 * 1) & 0xFF);
            result[5] = (byte)((value >> 8 * 0) & 0xFF);
            return result;
        }

        /// <summary>
        /// F24 is a fraction scaled by 2^23: 0.5 becomes 4194304, sent as 40 00 00. Floor rounds
        /// downward, so -0.1 gives -838861 rather than -838860.
        /// </summary>
        public static byte[] F24ToBytes(double value) {
            // +1.0 and -1.0 are representable as exactly +/-8388608, but they
            // should not be used.
            if (value < -1.0 || value > 1.0) {
                throw new ArgumentOutOfRangeException();
            }

            // Stay < +1.0
            int intValue = (int)Math.Floor(value * 8388608); // 2^23

            // An input of exactly 1.0 scales to 8388608, one past the I24 maximum, so it is
            // clamped to 8388607. An input of -1.0 maps to -8388608 unchanged.
            if (intValue > 8388607) {
                intValue = 8388607;
            }

            return I24ToBytes(intValue);
        }

        public static double BytesToF24(IList<byte> bytes) {
            if (bytes.Count != 3) {
                throw new Exception("Expected 3 bytes for F24 value, but got: " + StringUtil.ToHexString(bytes));
            }
            // Divides the signed 24-bit integer by 2^23, so results fall in [-1, 1); 40 00 00
            // gives 0.5.
            return BytesToI24(bytes) / 8388608.0;
        }

        /// <summary>
        /// Uses the same scheme as F24ToBytes, with 48 bits and a scale of 2^47; an input of 1.0 is
        /// clamped to 2^47-1.
        /// </summary>
        public static byte[] F48ToBytes(double value) {
            // +1.0 and -1.0 are representable as exactly +/-2^47, but they
            // should not be used.
            if (value < -1.0 || value > 1.0) {
                throw new ArgumentOutOfRangeException();
            }

            // Stay < +1.0
            long intValue = (long)Math.Floor(value * 140737488355328);

            if (intValue > 0x7FFFFFFFFFFF) {
                intValue = 0x7FFFFFFFFFFF;
            }

            return I48ToBytes(intValue);
        }

        public static double BytesToF48(IList<Byte> bytes) {
            long intValue = BytesToI48(bytes);
            // BytesToI48 enforces the six-byte length; 40 00 00 00 00 00 gives 0.5.
            return intValue / 140737488355328.0;
        }

        /// <summary>
        /// REAL is fixed-point with 24 fractional bits: 1.5 times 2^24 is 25165824, sent as 00 00
        /// 01 80 00 00.
        /// </summary>
        public static byte[] RealValueToBytes(double doubleValue) {
            if (doubleValue < -8388608 || doubleValue >= 8388608) {
                // REAL is a 24-bit whole and 24-bit fractional part.
                throw new ArgumentOutOfRangeException("C3 REAL values must be between -8388608 and +8388608. Received: " + doubleValue.ToString());
            }

            // Scale the number up by 2^24
            long intValue = (long)Math.Floor(doubleValue * 16777216);

            return I48ToBytes(intValue);
        }

        public static double BytesToRealValue(IList<byte> bytes) {
            if (bytes.Count != 6) {
                throw new Exception("Expected 6 bytes for a REAL value, but got: " + StringUtil.ToHexString(bytes));
            }
            long intValue = BytesToI48(bytes);
            // Dividing by 2^24 undoes the scaling, so 00 00 01 80 00 00 reads back as 1.5.
            return intValue / 16777216.0;
        }

        /// <summary>
        /// The order of tests matters. The exact codes 0x05 to 0x07 are tested before the general
        /// below-0x80 ASCII case. The masks ignore bits 0, 1 and 3, so 0xA4 to 0xA7 and 0xAC to
        /// 0xAF all mean ReadObject, and 0xC4 to 0xC7 and 0xCC to 0xCF all mean WriteObject.
        /// </summary>
        void ParseStartCode(byte b) {
            if (b == 0x05) {
                PacketType = C3PacketType.ReadResponse;
            } else if (b == 0x06) {
                PacketType = C3PacketType.PosAck;
            } else if (b == 0x07) {
                PacketType = C3PacketType.NegAck;
            } else if (b == 0xD4) {
                PacketType = C3PacketType.WriteIec61131Block;
            } else if ((b & 0xF4) == 0xA4) {
                PacketType = C3PacketType.ReadObject;
            } else if ((b & 0xF4) == 0xC4) {
                PacketType = C3PacketType.WriteObject;
            } else if (b < 0x80) {
                PacketType = C3PacketType.Ascii;
                // The start character of an ASCII packet is part of its text, so it is stored like
                // any later character.
                _data.Add(b);
            } else {
                throw new Exception("Unrecognized binary start code: {0}".Fmt(b));
            }
        }
    }
}
