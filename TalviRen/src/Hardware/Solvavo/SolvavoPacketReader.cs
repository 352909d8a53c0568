using NLog;
using TalviRen.Extensions;
using TalviRen.Maths;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace TalviRen.Hardware.Solvavo
{
	/// <summary>
	/// Buffers raw serial bytes and extracts one checksum-valid packet at a time, dropping bytes
	/// one at a time until a frame lines up.
	/// </summary>
	public class SolvavoPacketReader
	{
		public event DiscardedBytesEventHandler DiscardedBytes;

		List<byte> _buffer = new List<byte>();
		Stopwatch _timeSinceLastByteReceived = new Stopwatch();

		public SolvavoPacketReader(int maxAllowedDataLength)
		{
			MaxAllowedDataLength = maxAllowedDataLength;
			PacketFinishTimeoutMilliseconds = 50;
		}

		public void AddBytes(byte[] bytes)
		{
			AddBytes(bytes, bytes.Length);
		}

		public void AddBytes(byte[] bytes, int length)
		{
			for (int i = 0; i < length; i++)
			{
				_buffer.Add(bytes[i]);
			}

			// Restarting the stopwatch on every add means the partial-packet timeout counts from
			// the latest byte, not the first.
			_timeSinceLastByteReceived.Reset();
			_timeSinceLastByteReceived.Start();
		}

		public bool LookForPacket()
		{
			// Each failed attempt drops at least one byte, so the loop always ends once the buffer
			// empties or a packet is found.
			while (_buffer.Count > 0)
			{
				ScanForSom();

				if (_buffer.Count == 0)
				{
					// nothing left in the buffer after scanning for SOM
					return false;
				}

				AuxPacket packet;
				int numBytesUsed;

				// ToArray copies the whole buffer on every attempt; numBytesUsed counts from the
				// head, which ScanForSom has just aligned on a start byte.
				var result = AuxPacket.ScanForPacket(_buffer.ToArray(), MaxAllowedDataLength, out packet, out numBytesUsed);

				if (result == AuxPacketScannerResult.PacketWithGoodChecksum)
				{
					// found a packet
					_buffer.RemoveRange(0, numBytesUsed);
					
					LastPacket = packet;
					return true;
				}
				else if (result == AuxPacketScannerResult.PacketWithBadChecksum)
				{
					// we went as far as we could, but the checksum was bad.
					// get rid of the SOM, look for SOM and try again.
					_buffer.RemoveAt(0);
					OnDiscardedBytes(result, 1);
					continue;
				}
				else if (result == AuxPacketScannerResult.TooLong || result == AuxPacketScannerResult.InvalidLength)
				{
					// no use in going on... somehow we found an SOM that doesn't even have
					// the right data length
					_buffer.RemoveAt(0);
					OnDiscardedBytes(result, 1);
					continue;
				}
				else if (result == AuxPacketScannerResult.SawNextSom)
				{
					// found an SOM and kept going, but couldn't verify a packet.
					// it could have been a false SOM or something.
					// get rid of it and try again with the next SOM.
					_buffer.RemoveAt(0);
					OnDiscardedBytes(result, 1);
					continue;
				}
				else if (result == AuxPacketScannerResult.NotEnoughBytes)
				{
					// not enough bytes in the buffer yet.
					// give it a while and see if more bytes come in.
					if (_timeSinceLastByteReceived.ElapsedMilliseconds > PacketFinishTimeoutMilliseconds)
					{
						_buffer.RemoveAt(0);
						OnDiscardedBytes(result, 1);
						continue;
					}
					else
					{
						return false;
					}
				}
				else if (result == AuxPacketScannerResult.SomNotFound)
				{
					// packet reader should've already discarded bytes up until the next SOM
					// or the end of the buffer, then let us know.
					continue;
				}
				else
				{
					// Any new scanner result must get its own branch here, or reading stops with
					// this exception.
					throw new Exception("Unhandled PacketScannerResult case: " + result.ToString());
				}
			}

			return false;
		}

		protected void OnDiscardedBytes(AuxPacketScannerResult reason, int numBytesDiscarded)
		{
			if (DiscardedBytes != null)
			{
				DiscardedBytes(reason, numBytesDiscarded);
			}
		}

		void ScanForSom()
		{
			int count = 0;

			// Drops everything before the next start-of-message byte (59), or the whole buffer if
			// there is none.
			while (_buffer.Count > 0 && _buffer[0] != 59)
			{
				_buffer.RemoveAt(0);
				count++;
			}

			// notify listeners that we got rid of some bytes
			if (count > 0)
			{
				OnDiscardedBytes(AuxPacketScannerResult.SomNotFound, count);
			}
		}

		public int MaxAllowedDataLength
		{
			get;
			set;
		}

		public int PacketFinishTimeoutMilliseconds
		{
			get;
			set;
		}

		public AuxPacket LastPacket
		{
			get;
			private set;
		}
	}
}
