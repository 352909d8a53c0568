/*
 * Applies dead zones to stick and trigger values. ScaleAxisForDeadZone zeroes one axis inside the
 * zone and stretches the rest back to the full range. ScaleThumbstickForDeadZone applies it per
 * axis or to the stick's length, according to the DeadZone type. MaskAxisDeadZone only zeroes,
 * without rescaling. ThumbStick is the immutable pair these return.
 */
using System;

namespace XInput
{
    public static class DeadZoneUtilities
    {
        public static float ScaleAxisForDeadZone(float value, float deadZone)
        {
            // this function can handle only a single axis, not a 2 axis system

            float axisValue = value;

            // E.g. with deadZone 0.1, 0.55 becomes 0.45/0.9 = 0.5, -1 stays -1, and anything
            // within ±0.1, ends included, returns 0.
            if (axisValue < -deadZone) //this is if its in a neg deadzone
            {
                axisValue += deadZone;
            }
            else if (axisValue > deadZone) //this is if its in a pos deadzone
            {
                axisValue -= deadZone;
            }
            else
            {
                return 0f;
            }

            //We normalise the value by getting a fraction value of how far between the deadzone and maximum axis value it is.
            axisValue /= (1f - deadZone);

            // Clamps inputs that started beyond ±1.
            if (axisValue > 1f) axisValue = 1f;
            if (axisValue < -1f) axisValue = -1f;

            return axisValue;
        }

        public static float MaskAxisDeadZone(float value, float deadZone)
        {
            float aX = value;

            // Values inside the open interval become 0 and all others pass unchanged, so output
            // jumps from 0 straight to about ±deadZone.
            if (aX > -deadZone && aX < deadZone)
            {
                aX = 0f;
            }

            return aX;
        }

        /// <summary>
        /// 30/255, about 0.118.
        /// </summary>
        public static DeadZone DefualtTriggerDeadZone = new DeadZone(30f/255f);
        public static DeadZone DefaultThumbstickDeadZone = new DeadZone(0.1f);

        public static ThumbStick ScaleThumbstickForDeadZone(ThumbStick thumbstick, DeadZone deadZone)
        {
            if (deadZone.Type == DeadZoneType.None)
            {
                return thumbstick;
            }

            float currAxisX = thumbstick.X;
            float currAxisY = thumbstick.Y;

            if (deadZone.Type == DeadZoneType.Independent)
            {
                currAxisX = ScaleAxisForDeadZone(currAxisX, deadZone.DeadZoneX);
                currAxisY = ScaleAxisForDeadZone(currAxisY, deadZone.DeadZoneY);

                return new ThumbStick(currAxisX, currAxisY);
            }
            else
            {
                // Any other type scales the stick's length with DeadZoneX and keeps its direction;
                // e.g. deadZone 0.1 and (0.3, 0.4) give length 0.5 scaled to 0.444, so about
                // (0.267, 0.356).
                float magnitude = (float)Math.Sqrt(currAxisX * currAxisX + currAxisY * currAxisY);

                // Guards the division by magnitude below.
                if (magnitude == 0f)
                {
                    return new ThumbStick(0f, 0f);
                }

                float scale = ScaleAxisForDeadZone(magnitude, deadZone.DeadZoneX);

                currAxisX *= scale / magnitude;
                currAxisY *= scale / magnitude;

                return new ThumbStick(currAxisX, currAxisY);
            }
        }
    }

    public struct ThumbStick
    {
        /// <summary>
        /// Internal, so only this assembly creates ThumbStick values.
        /// </summary>
        internal ThumbStick(float x, float y)
        {
            X = x;
            Y = y;
        }
        public float X { get; private set; }
        public float Y { get; private set; }
    }
}
