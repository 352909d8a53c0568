/*
 * Two port flags, both false on creation.
 */
namespace FENREFEN.Devices
{
    public class M3Status
    {
        public bool IsAtPort1 = false;
        public bool IsAtPort2 = false;
    }
}
