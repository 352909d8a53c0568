/*
 * Holds the controller's button and axis numbers as static fields, so input code can look up, say,
 * the index of button A or of the left stick's vertical axis. Setting Configuration picks one of
 * four layouts and rewrites the indices to match it. The static constructor applies the
 * SwitchX_ModeOff layout, so the fields are set before first use. An index of -1 means that
 * control has no button or axis slot in the current layout. Callers should set Configuration
 * before reading the fields, because changing it later changes the indices they get.
 */
using TalviRen.Hardware.Joystick;
namespace TalviRen.Hardware.Joystick 
{
    public class LogitechF710Joystick
    {
        #region   Logitech F710 Button Mapping

        /// <summary>
        /// This is the backing field of Configuration. Assigning it directly skips the remapping in
        /// the setter, so the index fields keep the previous layout.
        /// </summary>
        public static LogitechF710Configuration  _configuration;

        /// <summary>
        /// These starting values are the same as the SwitchX_ModeOff table, which the static
        /// constructor applies again anyway.
        /// </summary>
        public static int ButtonA = 0;
        public static int ButtonB = 1;
        public static int ButtonX = 2;
        public static int ButtonY = 3;
        public static int ButtonLB = 4;
        public static int ButtonRB = 5;

        public static int ButtonBack = 6;
        public static int ButtonStart = 7;

        public static int ButtonLeftAnalog = 8;
        public static int ButtonRightAnalog = 9;

        //unused values will be set to -1
        public static int ButtonLT = -1;  // LT and RT axis are not accessed as for buttons
        public static int ButtonRT = -1;
     
        #endregion
        #region Logitch F710 Axis Mapping

        public static int AxisLeftAnalogLeftRight = 0;
        public static int AxisLeftAnalogUpDown = 1;
    
        /// <summary>
        /// In the X layouts both triggers share this one axis. In the D layouts it is -1, and the
        /// triggers are buttons 6 and 7 instead.
        /// </summary>
        public static int AxisLTRT = 2;           
    
        public static int AxisRightAnalogUpDown = 3;
        public static int AxisRightAnalogLeftRight = 4;

        public static int AxisDPadLeftRight = 5;
        public static int AxisDPadUpDown = 6;

        #endregion

        /// <summary>
        /// This runs before any static member is first used, so readers never see an unmapped
        /// state.
        /// </summary>
        static LogitechF710Joystick()
        {
            Configuration = LogitechF710Configuration.SwitchX_ModeOff;
        }

        public static LogitechF710Configuration Configuration
        {

            get 
            {
                return _configuration;
            }
            set
            {
                _configuration = value;
                // Each branch assigns every button and axis field, so nothing carries over from
                // the earlier layout. A value that matches no branch leaves all the indices as
                // they were.
                if (_configuration == LogitechF710Configuration.SwitchX_ModeOff)
                {
                    ButtonA = 0;
                    ButtonB = 1;
                    ButtonX = 2;
                    ButtonY = 3;
                    ButtonLB = 4;
                    ButtonRB = 5;

                    ButtonBack = 6;
                    ButtonStart = 7;

                    ButtonLeftAnalog = 8;
                    ButtonRightAnalog = 9;

                    ButtonLT = -1;
                    ButtonRT = -1;

                    AxisLeftAnalogLeftRight = 0;
                    AxisLeftAnalogUpDown = 1;

                    AxisLTRT = 2;

                    AxisRightAnalogUpDown = 3;
                    AxisRightAnalogLeftRight = 4;

                    AxisDPadLeftRight = 5;
                    AxisDPadUpDown = 6; 

                }
                else if (_configuration == LogitechF710Configuration.SwitchX_ModeOn)
                {
                    ButtonA = 0;
                    ButtonB = 1;
                    ButtonX = 2;
                    ButtonY = 3;
                    ButtonLB = 4;
                    ButtonRB = 5;

                    ButtonBack = 6;
                    ButtonStart = 7;

                    ButtonLeftAnalog = 8;
                    ButtonRightAnalog = 9;

                    ButtonLT = -1;
                    ButtonRT = -1;

                    AxisDPadLeftRight = 0;
                    AxisDPadUpDown = 1;

                    AxisLTRT = 2;

                    AxisRightAnalogUpDown = 3;
                    AxisRightAnalogLeftRight = 4;

                    AxisLeftAnalogLeftRight = 5;
                    AxisLeftAnalogUpDown = 6; 
                }

                else if(_configuration == LogitechF710Configuration.SwitchD_ModeOff)
                { 
                    ButtonX = 0;
                    ButtonA = 1;
                    ButtonB = 2;
                    ButtonY = 3;
                    ButtonLB = 4;
                    ButtonRB = 5;
                    ButtonLT = 6;
                    ButtonRT = 7;

                    ButtonBack = 8;
                    ButtonStart= 9;

                    ButtonLeftAnalog = 10;
                    ButtonRightAnalog = 11; 

                    // axis
                    AxisLeftAnalogLeftRight= 0;
                    AxisLeftAnalogUpDown = 1;

                    AxisRightAnalogLeftRight = 2;
                    AxisRightAnalogUpDown = 3;
                    
                    AxisDPadLeftRight = 4;
                    AxisDPadUpDown = 5;

                    AxisLTRT = -1;
                }
                else if (_configuration == LogitechF710Configuration.SwitchD_ModeOn)
                {

                    ButtonX = 0;
                    ButtonA = 1;
                    ButtonB = 2;
                    ButtonY = 3;
                    ButtonLB = 4;
                    ButtonRB = 5;
                    ButtonLT = 6;
                    ButtonRT = 7;

                    ButtonBack = 8;
                    ButtonStart = 9;

                    ButtonLeftAnalog = 10;
                    ButtonRightAnalog = 11;

                    // axis
                    AxisDPadLeftRight = 0;
                    AxisDPadUpDown = 1;

                    AxisRightAnalogLeftRight = 2;
                    AxisRightAnalogUpDown = 3;

                    AxisLeftAnalogLeftRight = 4;
                    AxisLeftAnalogUpDown = 5;

                    AxisLTRT = -1;
                }
            }
        }

    }
}
