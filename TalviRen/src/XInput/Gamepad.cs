using System;
using System.Runtime.InteropServices;
using TalviRen;

namespace XInput
{
    /// <summary>
    /// Button bits of an XInput gamepad state.
    /// </summary>
    [Flags]
    public enum Buttons
    {
        DPadUp = 0x0001, DPadDown = 0x0002, DPadLeft = 0x0004, DPadRight = 0x0008,
        Start = 0x0010, Back = 0x0020, LeftThumb = 0x0040, RightThumb = 0x0080,
        LeftShoulder = 0x0100, RightShoulder = 0x0200, A = 0x1000, B = 0x2000, X = 0x4000, Y = 0x8000,
    }

    public enum Axes { LeftThumbX, LeftThumbY, RightThumbX, RightThumbY, LeftTrigger, RightTrigger }

    /// <summary>
    /// Every button and axis by name; Control reads a name of Axes as an axis and the others as buttons.
    /// </summary>
    public enum Controls
    {
        DPadUp, DPadDown, DPadLeft, DPadRight, Start, Back, LeftThumb, RightThumb, LeftShoulder, RightShoulder, A, B, X, Y,
        LeftThumbX, LeftThumbY, RightThumbX, RightThumbY, LeftTrigger, RightTrigger,
    }

    public enum DeadZoneType { None, Independent, Radial }

    /// <summary>
    /// One XInput controller (xinput1_4.dll), read by Update. Sticks are -1..1 and triggers 0..1.
    /// Off Windows, or with no controller, it stays at rest.
    /// </summary>
    public class Gamepad
    {
        readonly int _userIndex;
        XInputState _state;

        public Gamepad(int userIndex)
        {
            _userIndex = userIndex;
        }

        public bool IsConnected { get; private set; }

        public void Update()
        {
            IsConnected = Platform.IsWindows && XInputGetState(_userIndex, out _state) == 0;
            if (!IsConnected)
                _state = new XInputState();
        }

        public bool IsButtonPressed(Buttons button)
        {
            return (_state.Buttons & (ushort)button) != 0;
        }

        public float Axis(Axes axis)
        {
            switch (axis)
            {
                case Axes.LeftThumbX: return Math.Max(-1f, _state.ThumbLX / 32767f);
                case Axes.LeftThumbY: return Math.Max(-1f, _state.ThumbLY / 32767f);
                case Axes.RightThumbX: return Math.Max(-1f, _state.ThumbRX / 32767f);
                case Axes.RightThumbY: return Math.Max(-1f, _state.ThumbRY / 32767f);
                case Axes.LeftTrigger: return _state.LeftTrigger / 255f;
                default: return _state.RightTrigger / 255f;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        struct XInputState
        {
            public uint PacketNumber;
            public ushort Buttons;
            public byte LeftTrigger, RightTrigger;
            public short ThumbLX, ThumbLY, ThumbRX, ThumbRY;
        }

        [DllImport("xinput1_4.dll")]
        static extern int XInputGetState(int userIndex, out XInputState state);
    }
}
