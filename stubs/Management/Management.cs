// Stand-in for the Windows Management Instrumentation (WMI) classes of System.Management, which
// this machine lacks. It answers the two queries the program makes from the serial ports the
// machine lists: a /dev/ttyUSB* port is a configuration cable (root\WMI MSSerial_PortName), a
// /dev/ttyACM* port is the Bluegiga BLE dongle (Win32_SerialPort).
using System.Collections.Generic;
using System.IO.Ports;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        private string query;

        public ManagementObjectSearcher(string query)
        {
            this.query = query;
        }

        public ManagementObjectSearcher(string scope, string query)
        {
            this.query = query;
        }

        public List<ManagementObject> Get()
        {
            List<ManagementObject> found = new List<ManagementObject>();
            foreach (string port in SerialPort.GetPortNames())
            {
                if (query.Contains("MSSerial_PortName") && port.StartsWith("/dev/ttyUSB"))
                {
                    found.Add(new ManagementObject { { "InstanceName", @"USB\Vid_067b&Pid_2303\" + port }, { "Active", true }, { "PortName", port } });
                }
                else if (query.Contains("Win32_SerialPort") && port.StartsWith("/dev/ttyACM"))
                {
                    found.Add(new ManagementObject { { "Description", "Bluegiga Bluetooth Low Energy" }, { "DeviceID", port } });
                }
            }
            return found;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// One WMI object: its properties by name.
    /// </summary>
    public class ManagementObject : Dictionary<string, object>
    {
    }
}
