/*
 * Holds the nine bytes of a temperature sensor scratchpad, either built from a Celsius value and
 * sensor id or wrapped around received data. The properties decode temperature, id, resolution and
 * CRC from fixed byte positions.
 */
using System;
using TalviRen.Extensions;

namespace TalviRen.Hardware.Solvavo
{
	public class TempSensorScratchpad
	{
		byte[] _bytes;

		public TempSensorScratchpad(double tempC, TempSensorId sensorID)
		{
			_bytes = new byte[9];

			byte rawTempMsb, rawTempLsb;;
			// The helper's out parameters come LSB first, and they are stored at indices 0 and 1
			// in that order.
			SolvavoConvert.CelsiusToRawTemperatureBytes(tempC, out rawTempLsb, out rawTempMsb);

			_bytes[0] = rawTempLsb;
			_bytes[1] = rawTempMsb;
			_bytes[2] = (byte)sensorID;
			_bytes[3] = 0;
			_bytes[4] = 0x7F;
			_bytes[5] = 0xFF;
			_bytes[6] = 0;
			_bytes[7] = 0x10;

			// CalculatedCrc reads indices 0 to 7, so it must run after they are filled.
			_bytes[8] = CalculatedCrc;
		}

		public TempSensorScratchpad(byte[] bytes)
		{
			if (bytes.Length != 9)
			{
				throw new FormatException("Invalid scratchpad data. Need 9 bytes, but got " + bytes.Length);
			}

			// The caller's array is kept, not copied, so later changes to it show through every
			// property and through Bytes.
			_bytes = bytes;
		}

		public double TemperatureC
		{
			get
			{
				return SolvavoConvert.RawTemperatureToCelsius(_bytes[1], _bytes[0]);
			}
		}

		public byte SensorId
		{
			get
			{
				return _bytes[2];
			}
		}

		public int ResolutionBits
		{
			get
			{
				// Only 127, 95, 63 and 31 map to 12 down to 9 bits, and any other value gives 0.
				// The first constructor writes 0x7F, so it reports 12.
				if (_bytes[4] == 127)
				{
					return 12;
				}
				else if (_bytes[4] == 95)
				{
					return 11;
				}
				else if (_bytes[4] == 63)
				{
					return 10;
				}
				else if (_bytes[4] == 31)
				{
					return 9;
				}

				return 0;
			}
		}

		public byte CalculatedCrc
		{
			get
			{
				var c = new TempSensorCrc8();

				for (int i = 0; i < 8; i++)
				{
					c.AddByte(_bytes[i]);
				}

				return c.Crc;
			}
		}

		public byte ReceivedCrc
		{
			get
			{
				return _bytes[8];
			}
		}

		public bool HasValidCrc
		{
			get
			{
				// Runs the CRC over all nine bytes, received CRC included, and counts a zero
				// result as valid, unlike CalculatedCrc, which covers only the first eight.
				var crc = new TempSensorCrc8();
				crc.AddBytes(_bytes);
				return crc.Crc == 0;
			}
		}

		public byte[] Bytes
		{
			get
			{
				return _bytes;
			}
		}

		public override string ToString()
		{
			return "TempC={0:0.00}, SensorId={1}, ValidCrc={2}, ResolutionBits={3}".Fmt(TemperatureC, SensorId, HasValidCrc, ResolutionBits);
		}
	}
}
