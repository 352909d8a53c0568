/*
 * Drives aux mode on the L-series aux address. EnterAuxMode writes a fixed ASCII string as raw
 * bytes and expects no reply. ExitAuxMode sends CMD_EXITAUXMODE through SendReceiveRetry,
 * expecting one reply byte and passing no parameters.
 */
using TalviRen.Hardware.Solvavo;
using System.Text;

namespace TalviRen.Hardware.Elmo {
    public class LMountAuxInterface: WelteRiaBaseControllerClient {
        public LMountAuxInterface(AuxCommSession commSession)
                : base(commSession, AuxAddress.LSeries) {
        }

        public void EnterAuxMode() {
            byte[] bytes = Encoding
                .ASCII
                .GetBytes("!!RALRIVIK");

            _auxComm.WriteBytes(bytes); // no response, no checksum
        }

        public void ExitAuxMode() {
            _auxComm.SendReceiveRetry(Address, 
                                      SolvavoCommand.CMD_EXITAUXMODE, 
                                      1, // 1 return byte
                                      new byte[] { }); // no parameters
        }
    }

    public class LMountCharacteristics {
    }
}
