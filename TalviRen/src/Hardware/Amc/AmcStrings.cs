/*
 * Holds text labels for the bits of several drive status words, plus a table of engine state
 * descriptions, and turns a status bit field into readable messages. GetMessagesFromBits checks
 * bits 0 to 15 of a value and, for each set bit, adds the label at that bit's index, or a numbered
 * Reserved label when the table has no entry that far.
 */
using TalviRen.Datastruct;
using System;
using System.Collections.Generic;

namespace TalviRen.Hardware.Amc
{
    public class AmcStrings
    {
        /// <summary>
        /// In the status arrays the first string labels bit 0 and so on upward; arrays shorter than
        /// 16 leave the higher bits to the Reserved fallback in GetMessagesFromBits.
        /// </summary>
        public static string[] DriveBridgeStatusMessages = new[] { "Bridge Enabled", "Dynamic Brake Enabled", "Stop Enabled", "Positive Stop Enabled", "Negative Stop Enabled", "Positive Torque Inhibit Active", "Negative Torque Inhibit Active", "External Brake Active" };

        /// <summary>
        /// With seven labels, a set bit 7 in this word comes out as "Reserved(7)".
        /// </summary>
        public static string[] DriveProtectionStatusMessages = new[] { "Drive Reset", "Drive Internal Error", "Short Circuit", "Current Overshoot", "Under Voltage", "Over Voltage", "Drive Over Temperature" };

        /// <summary>
        /// With fourteen labels, bits 14 and 15 fall to the numbered Reserved fallback.
        /// </summary>
        public static string[] SystemProtectionStatusMessages = new[] { "Parameter Restore Error", "Parameter Store Error", "Invalid Hall State", "Phase Sync Error", "Motor Over Temperature", "Phase Detection Fault", "Feedback Sensor Error", "Motor Over Speed", "Max Measured Position", "Min Measured Position", "Comm Error (Node Guarding)", "PWM & Dir Broken Wire", "Motion Engine Error", "Motion Engine Abort" };

        public static string[] DriveSystemStatus1Messages = new[] { "Log Entry Missed", "Software Disable", "User Disable", "User Positive Inhibit", "User Negative Inhibit", "Current Limiting", "Continuous Current Foldback", "Current Loop Saturated", "User Under Voltage", "User Over Voltage", "Non-sinusoidal Commutation", "Phase Detection", "Motion Engine Active", "User Auxiliary Disable", "Shunt Regulator", "Phase Detect Done" };

        /// <summary>
        /// Index 11 is a literal "Reserved" entry, so a set bit 11 gives "Reserved" without a
        /// number.
        /// </summary>
        public static string[] DriveSystemStatus2Messages = new[] { "Zero Velocity", "At Command", "Velocity Following Error", "Positive Target Velocity Limit", "Negative Target Velocity Limit", "Command Limiter Active", "In Home Position", "Position Following Error", "Max Target Position Limit", "Min Target Position Limit", "Set Position Active", "Reserved", "Homing Active", "Safe Torque Off Status", "Homing Complete", "Zero Position Error" };

        public static string[] DriveSystemStatus3Messages = new[] { "PVT Buffer Full", "PVT Buffer Empty", "PVT Buffer Threshold", "PVT Buffer Failure", "PVT Buffer Empty Stop", "PVT Buffer Sequence Error", "Commanded Stop", "User Stop", "Capture 1 Active", "Capture 2 Active", "Capture 3 Active", "Commanded Positive Limit", "Commanded Negative Limit" };

        /// <summary>
        /// With only four labels, bits 4 to 15 produce numbered Reserved messages.
        /// </summary>
        public static string[] ActiveConfigurationStatusMessages = new[] { "Absolute Position Valid", "Positive Stop Active", "Negative Stop Active", "Reserved(3):Jogging?" };

        public static string[] MotionEngineState = new[] { "Inactive", "Waiting for Motion Start (Motion Engine is enabled and ready for an index)", "Executing Motion (Index is currently running)", "Program Load in Progress (Motion Engine is not ready for commanded index)", "Program Load Failure - CRC Error (Problem loading Index. Must reset Motion Engine to continue)", "Invalid Data Parameter (Problem loading Index. Must reset Motion Engine to continue)", "Invalid Op-Code (Problem loading Index. Must reset Motion Engine to continue)", "Halt Asserted (Motion has been interrupted)", "Invalid Reference Frame (Problem with index parameters)", "Invalid Bridge State (Bridge must be enabled to begin indexed motion)", "Invalid Op-code for Dynamic Motion (Problem with index parameters)", "User Defined Fault", "Single Step Complete", "Break Point Active" };

    

        /// <summary>
        /// Bits above 15 are never examined, and messages come out in rising bit order. With 0x0005
        /// and the drive protection table, set bits 0 and 2 give "Drive Reset" and "Short Circuit";
        /// 0x0100 gives only "Reserved(8)"; zero gives an empty list.
        /// </summary>
        public static List<string> GetMessagesFromBits(int bits, string[] messages)
        {
            List<string> result = new List<string>();
            for (int i = 0; i < 16; ++i)
            {
                if (BitfieldHelper.IsBitSet((byte)i, bits))
                {
                    // A set bit past the end of the table still produces a message rather than an
                    // index error.
                    if (i >= messages.Length)
                    {
                        result.Add(string.Format("Reserved({0})", i));
                    }
                    else
                    {
                        result.Add(messages[i]);
                    }
                }
            }
            return result;
        }
    }
}
