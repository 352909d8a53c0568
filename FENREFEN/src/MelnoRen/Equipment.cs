// The OTA equipment the camera tab drives around an exposure: the telescope shutter, the flat-field
// lamp box and the mirror and rear-cage heaters. Their hardware drivers are not part of this code:
// these are the types the camera tab calls, and nothing sets a driver up here, so the camera tab
// reports each as absent, as its code does.
using TalviRen.PowerConstants;

namespace FENREFEN
{
    public enum ShutterPositions
    {
        Closed,
        OpenFull
    }

    public abstract class ShutterDriver
    {
        public abstract ShutterPositions ShutterPosition { get; set; }
    }

    public static class Flipbox
    {
        public enum Lamp
        {
            All
        }

        public abstract class Driver
        {
            public abstract void SwitchOn(Lamp lamp, double watts);
            public abstract void SwitchOff(Lamp lamp);
        }
    }
}

namespace TalviRen.PowerConstants
{
    public enum EquipmentPowerMode
    {
        PowerOff,
        HeaterOn
    }
}

namespace MelnoRen
{
    public static class Equipment
    {
        public static readonly HeaterOutput MirrorHeaters = new HeaterOutput();
        public static readonly HeaterOutput RearCage = new HeaterOutput();
    }

    /// <summary>
    /// A heater output; it is enabled only once a driver for it is set up.
    /// </summary>
    public class HeaterOutput
    {
        public bool Enabled { get; set; }
        public int Power { get; private set; }
        public EquipmentPowerMode PowerMode { get; set; } = EquipmentPowerMode.PowerOff;

        public void SetPower(int percent)
        {
            Power = percent;
        }
    }
}
