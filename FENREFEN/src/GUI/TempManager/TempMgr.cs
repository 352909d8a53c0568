/*
 * Holds the one dew-heater settings group, shared through the static Settings property.
 */
namespace FENREFEN.GUI.TempManager
{
    class TempMgr
    {
        public static DewHeaterSettings Settings { get; set; } = new DewHeaterSettings();

        public TempMgr()
        {
        }
    }
}
