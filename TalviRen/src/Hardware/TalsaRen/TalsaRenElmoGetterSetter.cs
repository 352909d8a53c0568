/*
 * Adapts the Elmo value getter/setter interface to a TalsaRenClient. Every command string goes to
 * the one SDO index fixed at construction, so each instance serves a single drive object.
 */
using TalviRen.Hardware.Elmo;

namespace TalviRen.Hardware.TalsaRen
{
    public class TalsaRenElmoGetterSetter : IElmoValueGetterSetter
    {
        ushort _sdoIndex;
        TalsaRenClient _client;
        public TalsaRenElmoGetterSetter(TalsaRenClient client, ushort sdoIndex)
        {
            _client = client;
            _sdoIndex = sdoIndex;
        }

        public double GetDouble(string command)
        {
            return _client.ElmoGetFloat(_sdoIndex, command);
        }

        public int GetInt(string command)
        {
            return _client.ElmoGetInt(_sdoIndex, command);
        }

        public void SetValue(string command, int value)
        {
            _client.ElmoSetInt(_sdoIndex, command, value, false);
        }

        public void SetValue(string command, double value)
        {
            // The double is narrowed to float before sending, so values that need more than float
            // precision are rounded.
            _client.ElmoSetFloat(_sdoIndex, command, (float)value, false);
        }
    }
}
