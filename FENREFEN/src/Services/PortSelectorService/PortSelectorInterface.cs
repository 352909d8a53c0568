/*
 * Thin pass-through that forwards connect, disconnect, port moves, stop and status queries to the
 * injected port selector service, adding no checks, state or ordering rules of its own.
 */
namespace FENREFEN.Services.PortSelectorService {
    public class PortSelectorInterface
    {
        private readonly IPortSelectorService _service;

        public PortSelectorInterface(IPortSelectorService service) {
            _service = service;
        }

        public void Connect() => _service.Connect();
        public void Disconnect() => _service.Disconnect();

        public void GotoPort(int portNumber) {
            _service.PortSelector_GotoPort(portNumber);
        }

        public void Stop() {
            _service.PortSelector_Stop();
        }

        public PortSelectorStatus GetStatus() {
            return _service.PortSelector_GetStatus();
        }
    }
}
