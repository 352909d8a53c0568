/*
 * Holds a named point at float coordinates, with a magnitude that is meaningful only when
 * HasMagnitude is true; all five values are set by the constructor.
 */
namespace TalviRen {
    public class SelectableObject {
        public float X, Y;
        public string Name;
        public bool HasMagnitude = false;
        public double Magnitude;

        public SelectableObject(string name, float x, float y, bool hasMag, double mag) {
            Name = name;
            X = x;
            Y = y;
            HasMagnitude = hasMag;
            Magnitude = mag;
        }

    }
}
