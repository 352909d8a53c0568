/*
 * Finds USB serial ports together with the USB vendor, product and interface numbers behind them,
 * by one of two routes. On Linux it walks the sysfs tty entries, follows each one's device entry
 * to the USB interface directory and reads hex ID files from that directory and from its parent,
 * the USB device. On Windows it opens the registry key for one given vendor, product and interface
 * triple and collects the port name of each device instance under it. Both routes produce
 * SerialPortInfo records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace TalviRen.Serial
{
    /// <summary>
    /// A USB serial port: its device path (or COM name) and the USB IDs of the interface behind it.
    /// </summary>
    public class SerialPortInfo
    {
        public string DevPath;
        public int VendorID;
        public int ProductID;
        public int InterfaceNumber;
    }

    /// <summary>
    /// Lists the USB serial ports of Linux from sysfs (/sys/class/tty/ttyACM*, ttyUSB*).
    /// </summary>
    public static class ListPortsLinux
    {
        public static List<SerialPortInfo> GetUsbSerialDevices()
        {
            var result = new List<SerialPortInfo>();
            if (!Directory.Exists("/sys/class/tty"))
                return result;
            foreach (var ttyDir in Directory.GetDirectories("/sys/class/tty"))
            {
                string name = Path.GetFileName(ttyDir);
                // device is the USB interface; its parent holds the device's idVendor/idProduct
                string iface = Path.Combine(ttyDir, "device");
                // Names other than ttyACM* or ttyUSB*, and entries with no device directory, are
                // skipped.
                if (!name.StartsWith("ttyACM") && !name.StartsWith("ttyUSB") || !Directory.Exists(iface))
                    continue;
                // For ttyUSB the path steps one level further up so that iface ends at the
                // directory holding bInterfaceNumber; for ttyACM the device entry is already that
                // directory.
                if (name.StartsWith("ttyUSB"))
                    iface = Path.Combine(iface, "..");
                string usbDevice = Path.Combine(iface, "..");
                // Entries whose parent has no idVendor, or whose interface has no
                // bInterfaceNumber, are left out rather than failing.
                if (!File.Exists(Path.Combine(usbDevice, "idVendor")) || !File.Exists(Path.Combine(iface, "bInterfaceNumber")))
                    continue;
                result.Add(new SerialPortInfo
                {
                    DevPath = "/dev/" + name,
                    VendorID = ReadHex(Path.Combine(usbDevice, "idVendor")),
                    ProductID = ReadHex(Path.Combine(usbDevice, "idProduct")),
                    InterfaceNumber = ReadHex(Path.Combine(iface, "bInterfaceNumber")),
                });
            }
            return result;
        }

        private static int ReadHex(string path)
        {
            // Trim drops surrounding whitespace such as a trailing newline, and the text is read
            // in base 16, so "04d2" gives 1234.
            return Convert.ToInt32(File.ReadAllText(path).Trim(), 16);
        }
    }

    /// <summary>
    /// Finds the COM ports of a USB interface in the Windows registry (Enum\USB\VID_x&amp;PID_y&amp;MI_z).
    /// </summary>
    public static class ListPortsWin32
    {
        public static Dictionary<string, SerialPortInfo> FindUsbSerialPortsWin32(string vid, string pid, string mi)
        {
            var result = new Dictionary<string, SerialPortInfo>();
            // vid, pid and mi go into the key name exactly as given and are parsed as base 16
            // below, so they must be hex text; for example, mi "02" gives MI_02 and
            // InterfaceNumber 2.
            string keyName = $@"SYSTEM\CurrentControlSet\Enum\USB\VID_{vid}&PID_{pid}&MI_{mi}";
            using (var key = Registry.LocalMachine.OpenSubKey(keyName))
            {
                // An unknown triple has no key and yields an empty dictionary.
                if (key == null)
                    return result;
                foreach (var instance in key.GetSubKeyNames())
                {
                    // Each subkey is one device instance. An instance with no Device Parameters
                    // key, or with no string PortName, gives null here and is skipped.
                    using (var parameters = key.OpenSubKey(instance + @"\Device Parameters"))
                    {
                        var portName = parameters?.GetValue("PortName") as string;
                        if (portName != null)
                            result[portName] = new SerialPortInfo
                            {
                                DevPath = portName,
                                VendorID = Convert.ToInt32(vid, 16),
                                ProductID = Convert.ToInt32(pid, 16),
                                InterfaceNumber = Convert.ToInt32(mi, 16),
                            };
                    }
                }
            }
            return result;
        }
    }
}
