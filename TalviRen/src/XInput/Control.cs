/*
 * Wraps one gamepad input so it reads as a float or a boolean. Each constructor captures the
 * gamepad and input in two delegates that read live state on every call. Buttons read as 1 or 0,
 * and axes count as pressed once their magnitude reaches 0.5. The Controls constructor picks by
 * member name, trying Axes first and then Buttons.
 */
using System;

namespace XInput
{
    public class Control
    {
        private delegate bool BooleanProducer();
        private delegate float FloatProducer();
        private readonly FloatProducer _float;
        private readonly BooleanProducer _boolean;
        private readonly bool _isAxis;

        /// <summary>
        /// Negates AsFloat for every input but inverts AsBoolean only for buttons, since an axis's
        /// boolean already ignores sign.
        /// </summary>
        public bool ReversedPolarity { get; set; } = false;

        public Control(Gamepad gamepad, Buttons button)
        {
            _boolean = delegate { return gamepad.IsButtonPressed(button); };
            _float = delegate { return gamepad.IsButtonPressed(button) ? 1f : 0f; };
        }
        public Control(Gamepad gamepad, Axes axis)
        {
            _isAxis = true;
            _float = delegate { return gamepad.Axis(axis); };
            _boolean = delegate { return Math.Abs(gamepad.Axis(axis)) >= 0.5f; };
        }
        public Control(Gamepad gamepad, Controls control)
        {
            if (ControlAsAxis(control, out Axes axis))
            {
                _isAxis = true;
                _float = delegate { return gamepad.Axis(axis); };
                _boolean = delegate { return Math.Abs(gamepad.Axis(axis)) >= 0.5f; };
            }
            else
            {
                // The parse result is ignored, so a name matching neither enum reads Buttons.A.
                ControlAsButton(control, out Buttons button);
                _boolean = delegate { return gamepad.IsButtonPressed(button); };
                _float = delegate { return gamepad.IsButtonPressed(button) ? 1f : 0f; };
            }
        }

        public float AsFloat()
        {
            return ReversedPolarity ? -_float() : _float();
        }
        public bool AsBoolean()
        {
            return ReversedPolarity && !_isAxis ? !_boolean() : _boolean();
        }

        /// <summary>
        /// Matches by enum member name; Enum.Parse throws on an unknown name, which becomes false
        /// with axis set to LeftThumbX.
        /// </summary>
        public static bool ControlAsAxis(Controls control, out Axes axis)
        {
            try
            {
                axis = (Axes)Enum.Parse(typeof(Axes), control.ToString());
                return true;
            }
            catch (Exception)
            {
                axis = Axes.LeftThumbX;
                return false;
            }
        }

        public static bool ControlAsButton(Controls control, out Buttons button)
        {
            try
            {
                button = (Buttons)Enum.Parse(typeof(Buttons), control.ToString());
                return true;
            }
            catch (Exception)
            {
                button = Buttons.A;
                return false;
            }
        }
    }
}
