/*
 * Sends heater and fan channel commands to the controller at Address, which defaults to the OTA
 * controller and can be reassigned. Every request goes through the private SendReceiveRetry, which
 * casts the heater-fan command to a SolvavoCommand and hands it to the shared AuxCommSession.
 * Channel on/off state comes back as one bitfield byte that ParseOnOffStatus splits into flags.
 */
using System.Text;
using TalviRen.Datastruct;

namespace TalviRen.Hardware.Solvavo
{
	public class WelteRiaHeaterFanClient
	{
		private AuxCommSession _aux;

		public AuxAddress Address = AuxAddress.OtaController;


        public WelteRiaHeaterFanClient(AuxCommSession aux)
        {
	        _aux = aux;
	       }


        public int GetNumChannels()
        {
            AuxPacket resp = SendReceiveRetry(WelteRiaHeaterFanCommand.HFIO_NUMCHANS, 1); 
			return resp.DataBytes[0];
        }

		public int GetOnOffStatusRaw()
		{
			AuxPacket resp = SendReceiveRetry(WelteRiaHeaterFanCommand.HFIO_BITCTRLCH, 1);
			return resp.DataBytes[0];
		}

		public bool[] GetOnOffStatus()
		{
			return ParseOnOffStatus(GetOnOffStatusRaw());
		}

		public bool[] ParseOnOffStatus(int bitfield)
		{
			// Five flags are always decoded, whatever GetNumChannels reports; bit i maps to
			// channel i.
			int channels = 5;
			bool[] result = new bool[channels];

			for (byte i = 0; i < channels; i++)
			{
				result[i] = BitfieldHelper.IsBitSet(i, bitfield);
			}

			return result;
		}


		public AuxPacket TurnOn(int channel)
		{
			return TurnOn(channel, 1000, 100);
		}

		public AuxPacket TurnOn(int channel, int periodMsec, int dutyCyclePercent)
		{
			// The payload is four bytes: channel, period as a little-endian UInt16, then duty
			// percent, so the default 1000 ms is sent as E8 03.
			EndianStructBuilder build = new EndianStructBuilder(Endianness.LittleEndian);
			build.AddByte((byte)channel);
			build.AddUInt16((ushort)periodMsec);
			build.AddByte((byte)dutyCyclePercent);

			AuxPacket resp = SendReceiveRetry(WelteRiaHeaterFanCommand.HFIO_ONMANUAL, 1, build.GetBytes());
			return resp;
		}

		public AuxPacket TurnOff(int channel)
		{
			AuxPacket resp = SendReceiveRetry(WelteRiaHeaterFanCommand.HFIO_OFF, 1, (byte)channel);
			return resp;
		}


        private AuxPacket SendReceiveRetry(WelteRiaHeaterFanCommand command, int numResponseDataBytes, params byte[] dataBytes)
        {
			return _aux.SendReceiveRetry(Address, (SolvavoCommand)command, numResponseDataBytes, dataBytes);
        }
    }
}
