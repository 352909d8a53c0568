namespace XTestCode.AxisUnitTester {
    // Simplified enum containing many units that could be useful for this project
    public enum AxisUnit : int {
        // Dimensionless/counts
        Counts = 0x10,

        // Angular
        Revs = 0x20,
        /// <summary>
        /// Each group shares one high nibble: counts 0x1_, angular 0x2_, linear 0x3_.
        /// </summary>
        Radians = 0x21,
        Degrees = 0x22,
        Arcminutes = 0x23,
        Arcseconds = 0x24,

        // Linear
        Inches = 0x30,
        /// <summary>
        /// A new linear unit must also be added to the IsLinearUnit switch, or it will be reported
        /// as not linear.
        /// </summary>
        Millimeters = 0x31,
        Microns = 0x32,
    }

    // Helper object that has a distance and associated distance unit
    public struct AxisDist {
        // Create a distance with the given value and unit
        public AxisDist(double value, AxisUnit unit) {
        }

        // Create a distance
        public static AxisDist FromUnit(double value, AxisUnit unit) {
            return new AxisDist(value, unit);
        }

        // Check if the unit is linear
        public static bool IsLinearUnit(AxisUnit unit) {
            // Counts, the angular units and any undefined value cast to AxisUnit all return false.
            switch (unit) {
                case AxisUnit.Inches:
                case AxisUnit.Millimeters:
                case AxisUnit.Microns:
                    return true;
            }
            return false;
        }
    }
}
