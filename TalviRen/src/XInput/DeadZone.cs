/*
 * Holds per-axis dead-zone sizes and a type, with each size stored as its absolute value capped at
 * 1; e.g. -0.2 becomes 0.2 and 3 becomes 1.
 */
using System;
using System.Linq;

namespace XInput
{
    public class DeadZone
    {
        public DeadZoneType Type; 
        public float DeadZoneX;
        public float DeadZoneY;

        public static readonly DeadZone NONE = new DeadZone(0f);

        public DeadZone(float size)
        {
            float normSize = NormalizeFloat(size);
            DeadZoneX = DeadZoneY = normSize;
            // Tests the raw size, so only exactly zero gives None; any other single size applies
            // independently to both axes.
            if (size == 0f)
            {
                Type = DeadZoneType.None;
            }
            else
            {
                Type = DeadZoneType.Independent;
            }
        }

        public DeadZone(DeadZoneType type, float xSize, float ySize)
        {
            Type = type;
            // None zeroes both sizes whatever was passed.
            if (type == DeadZoneType.None)
            {
                DeadZoneX = DeadZoneY = 0f;
            }
            else
            {
                DeadZoneX = NormalizeFloat(xSize);
                DeadZoneY = NormalizeFloat(ySize);
            }
        }

        private float NormalizeFloat(float size)
        {
            float absX = Math.Abs(size);
            absX = Math.Min(absX, 1f);
            return absX;
        }
    }
}
