using System.IO.Ports;
using System.Management;
using Bluegiga;

namespace SMARTONEB.Bluetooth.Utils
{
    /// <summary>
    /// Finds the serial port of the Bluegiga BLE dongle and hands what it receives to a BGLib.
    /// </summary>
    class BGDongleUtil
    {
        private static BGDongleUtil instance;
        private static string BluegigaBLEDescription = "Bluegiga Bluetooth Low Energy";
        private BGLib bglib;

        public static BGDongleUtil getInstance(BGLib bglib)
        {
            if (instance == null)
            {
                instance = new BGDongleUtil();
            }
            instance.bglib = bglib;
            return instance;
        }

        /// <summary>
        /// The first port whose WMI description is the dongle's, set up but not open, or null when
        /// there is none.
        /// </summary>
        public SerialPort getBLEDonglePort()
        {
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_SerialPort"))
            {
                foreach (ManagementObject win32SerialPort in searcher.Get())
                {
                    if (win32SerialPort["Description"].ToString().Equals(BluegigaBLEDescription))
                    {
                        SerialPort serialPort = new SerialPort(win32SerialPort["DeviceID"].ToString(), 115200, Parity.None, 8, StopBits.One);
                        serialPort.DataReceived += new SerialDataReceivedEventHandler(DataReceivedHandler);
                        return serialPort;
                    }
                }
            }
            return null;
        }

        private void DataReceivedHandler(object sender, SerialDataReceivedEventArgs e)
        {
            SerialPort sp = (SerialPort)sender;
            byte[] indata = new byte[sp.BytesToRead];
            sp.Read(indata, 0, indata.Length);
            foreach (byte b in indata)
            {
                bglib.Parse(b);
            }
        }
    }
}
