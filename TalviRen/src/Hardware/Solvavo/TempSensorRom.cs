using System;
using System.Linq;
using TalviRen.Extensions;

namespace TalviRen.Hardware.Solvavo
{
	/// <summary>
	/// A thin object for wrapping around the 8 byte ROM code that uniquely
	/// identifies a Dallas temp sensor.
	/// </summary>
	public class TempSensorRom
	{
		private byte[] _bytes;

		/// <summary>
		/// Create a new TempRom from a byte array containing an 8 byte address.
		/// Throws an exception if the length of the passed in array is not exactly 8 bytes.
		/// </summary>
		/// <param name="bytes"></param>
		public TempSensorRom(byte[] bytes)
		{
			// Throws a NullReferenceException on null. The array is kept without copying, so a
			// caller's later changes show through.
			if (bytes.Length != 8)
				throw new FormatException("Invalid ROM code data. Need 8 bytes, but got " + bytes.Length);

			_bytes = bytes;
		}


		/// <summary>
		/// Return the first byte in the raw array.  This indicates what kind of sensor
		/// is connected and can be used to validate and crc check as part of a decoding process.
		/// </summary>
		public byte FamilyCode
		{
			get { return _bytes[0]; }
		}

		
		public byte CalculatedCrc
		{
			get
			{
				TempSensorCrc8 crc = new TempSensorCrc8();
				// The CRC covers the first seven bytes only; the eighth byte is the received CRC.
				for (int i = 0; i < _bytes.Length-1; i++)
				{
					crc.AddByte(_bytes[i]);
				}

				return crc.Crc;
			}
		}

		/// <summary>
		/// Return the raw unprocessed CRC byte (the last byte of the array).
		/// </summary>
		public byte ReceivedCrc
		{
			get { return _bytes[7]; }
		}

		/// <summary>
		/// Returns true if the crc over all 8 bytes, including the received crc byte,
		/// results in zero.
		/// </summary>
		public bool HasValidCrc
		{
			get
			{
				TempSensorCrc8 crc = new TempSensorCrc8();
				// With the CRC byte included, a correct code leaves the register at zero.
				crc.AddBytes(_bytes);
				return (crc.Crc == 0);
			}
		}

		/// <summary>
		/// Return the unique bytes after the family and crc bytes.
		/// </summary>
		public byte[] UniqueCodeBytes
		{
			get { return new byte[] { _bytes[1], _bytes[2], _bytes[3], _bytes[4], _bytes[5], _bytes[6] }; }
		}

		/// <summary>
		/// Return the original 8 byte array.
		/// </summary>
		public byte[] RawBytes
		{
			get { return _bytes; }
		}

		public override string ToString()
		{
			return "FamilyCode={0:X2}, UniqueCode={1}, ReceivedCrc={2:X2}, CalculatedCrc={3:X2}, HasValidCrc={4}".Fmt(FamilyCode, UniqueCodeBytes.ToHexString(), ReceivedCrc, CalculatedCrc, HasValidCrc);
		}
	}
}
