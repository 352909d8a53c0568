/*
 * Locates the two serial ports of a USB control board, one for each axis, by matching vendor ID,
 * product ID and interface number. FindSerialPorts picks the Windows or Unix search. Both searches
 * either return both port names or throw. The Windows search requires exactly one match per axis.
 * The Linux search walks every USB serial device and keeps the matches it finds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using NLog;
using TalviRen.Serial;

namespace TalviRen.Hardware.Elmo
{
    /// <summary>
    /// This class is responsible for enumerating and identifying Elmo motor
    /// controller ports on a L mount.
    /// </summary>
    public class ElmoUsb
    {
        /// <summary>
        /// These are the text forms of the IDs, used by the Windows lookup. The int constants below
        /// carry the same IDs for the Linux comparisons, so the two sets must be changed together.
        /// </summary>
        public static string CONTROL_BOARD_VID = "1CBE";
        public static string CONTROL_BOARD_PID = "0267";
        public static string CONTROL_BOARD_AXIS0_MI = "00";
        public static string CONTROL_BOARD_AXIS1_MI = "02";

        public const int CONTROL_BOARD_VID_INT = 0x1CBE;
        public const int CONTROL_BOARD_PID_INT = 0x0267;
        public const int CONTROL_BOARD_AXIS0_INTERFACE = 0x00;
        public const int CONTROL_BOARD_AXIS1_INTERFACE = 0x02;

        public static void FindSerialPorts(out string axis0SerialPort, out string axis1SerialPort)
        {
            // Any platform that is neither Windows nor Unix throws PlatformNotSupportedException.
            if(Platform.IsWindows)
            {
                FindSerialPortsWin32(out axis0SerialPort, out axis1SerialPort);
            }
            else if(Platform.IsUnix)
            {
                FindSerialPortsLinux(out axis0SerialPort, out axis1SerialPort);
            }
            else
            {
                throw new PlatformNotSupportedException("L Mount port detection not implemented for this platform");
            }
        }

        public static void FindSerialPortsWin32(out string axis0SerialPort, out string axis1SerialPort)
        {
            Dictionary<string, SerialPortInfo> axis0Devices = ListPortsWin32.FindUsbSerialPortsWin32(CONTROL_BOARD_VID, CONTROL_BOARD_PID, CONTROL_BOARD_AXIS0_MI);
            Dictionary<string, SerialPortInfo> axis1Devices = ListPortsWin32.FindUsbSerialPortsWin32(CONTROL_BOARD_VID, CONTROL_BOARD_PID, CONTROL_BOARD_AXIS1_MI);

            // Each axis must match exactly one port. Axis 0 is checked before axis 1, and a
            // missing port is reported before a duplicate one.
            if (axis0Devices.Count == 0)
            {
                throw new Exception("Axis 0 communication channel not found. Is the device plugged in and turned on?");
            }
            if (axis1Devices.Count == 0)
            {
                throw new Exception("Axis 1 communication channel not found. Is the device plugged in and turned on?");
            }
            if (axis0Devices.Count > 1)
            {
                throw new Exception($"Found {axis0Devices.Count} ports for Axis 0, but expected 1. Is more than one mount plugged in?");
            }
            if (axis1Devices.Count > 1)
            {
                throw new Exception($"Found {axis1Devices.Count} ports for Axis 1, but expected 1. Is more than one mount plugged in?");
            }
            // The dictionary key is returned as the port name. First() cannot fail here because
            // both counts have been checked to be exactly 1.
            axis0SerialPort = axis0Devices.Keys.First();
            axis1SerialPort = axis1Devices.Keys.First();
        }

        public static void FindSerialPortsLinux(out string axis0Port, out string axis1Port)
        {
            axis0Port = null;
            axis1Port = null;
            var logger = LogManager.GetLogger("FindSerialPortsLinux");
            var devices = ListPortsLinux.GetUsbSerialDevices();
            // There is no duplicate check here. If several devices share an interface number, the
            // last one in enumeration order is kept.
            foreach (var device in devices)
            {
                logger.Debug($"Inspecting device {device.DevPath}, VID {device.VendorID:X4}, PID {device.ProductID:X4}, Interface {device.InterfaceNumber}");
                if (device.VendorID == CONTROL_BOARD_VID_INT && device.ProductID == CONTROL_BOARD_PID_INT)
                {
                    if (device.InterfaceNumber == CONTROL_BOARD_AXIS0_INTERFACE)
                    {
                        logger.Debug($"Identified axis0 port = {device.DevPath}");
                        axis0Port = device.DevPath;
                    }
                    else if (device.InterfaceNumber == CONTROL_BOARD_AXIS1_INTERFACE)
                    {
                        logger.Debug($"Identified axis1 port = {device.DevPath}");
                        axis1Port = device.DevPath;
                    }
                }
            }
            // Both ports must be found. If either is missing, the failure is logged and an
            // exception is thrown.
            if (axis0Port == null || axis1Port == null)
            {
                logger.Info("Unable to identify L mount ports");
                throw new Exception("L Mount USB port could not be identified. Is the mount plugged in and powered on?");
            }
        }
    }
}
