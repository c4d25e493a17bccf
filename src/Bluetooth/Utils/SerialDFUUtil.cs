using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Threading;
using SMARTONEB.Bluetooth.Events.UIEvents;

namespace SMARTONEB.Bluetooth.Utils
{
    /// <summary>
    /// The cable twin of BGDongleDFUUtil: uploads the same init packet and firmware to a unit's
    /// bootloader over its configuration cable. Every request is SLIP-framed and answered with
    /// 0x60, the request's opcode, a result byte (0x01 success) and the request's fields; data
    /// writes (0x08) get no answer.
    /// </summary>
    static class SerialDFUUtil
    {
        public static event ProgressBarUpdatedEvent updateProgressBarEvent = null;
        public static event StatusTextUpdateEvent statusTextUpdateEvent = null;
        public static event UpdateProgrammerListViewEvent updateProgrammerListViewEvent = null;
        public static event ErrorDialogEvent errorDialogEvent = null;

        private static SerialPort serialPort;
        /// <summary>
        /// Total sent with every progress update: the firmware length divided by 1000.
        /// </summary>
        private static int ProgressBarConstant = 1;

        private static void onUpdateProgressBar(int increment)
        {
            if (updateProgressBarEvent != null)
            {
                updateProgressBarEvent(null, new ProgressBarUpdatedEventArgs(increment, ProgressBarConstant));
            }
        }

        private static void onUpdateStatusText(string text)
        {
            if (statusTextUpdateEvent != null)
            {
                statusTextUpdateEvent(null, new StatusTextUpdateEventArgs(text));
            }
        }

        private static void onErrorDialog(string errorText)
        {
            if (errorDialogEvent != null)
            {
                errorDialogEvent(null, new ErrorDialogEventArgs(errorText));
            }
        }

        private static void onUpdateProgrammerListView(string esn)
        {
            if (updateProgrammerListViewEvent != null)
            {
                updateProgrammerListViewEvent(null, new UpdateProgrammerListViewEventArgs(esn));
            }
        }

        /// <summary>
        /// This is the entry method to start the dfu process for the unit on comPort.
        /// </summary>
        public static void StartDFUProcess(string esn, string comPort)
        {
            string InitFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\iris_app_dfu_release.dat";
            string FirmwareFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\iris_app_dfu_release.bin";
            foreach (string path in new string[] { FirmwareFilePath, InitFilePath })
            {
                if (!File.Exists(path))
                {
                    onErrorDialog("Init File object is null. Unable to read the file, make sure that your iris_app_dfu_release file is at " + path);
                    return;
                }
            }
            byte[] initStream = File.ReadAllBytes(InitFilePath);
            byte[] firmwareStream = File.ReadAllBytes(FirmwareFilePath);
            ProgressBarConstant = firmwareStream.Length / 1000;

            try
            {
                // The cable's usual settings: 9600 8N1, DTR raised, then a settling pause.
                using (serialPort = new SerialPort(comPort, 9600, Parity.None, 8, StopBits.One))
                {
                    serialPort.DtrEnable = true;
                    serialPort.Open();
                    Thread.Sleep(1500);
                    serialPort.ReadTimeout = 3000;

                    onUpdateStatusText("Working with device " + esn);
                    // Select the init (command) object, turn receipt notifications off, then send
                    // the init packet as one object.
                    request(new byte[] { 0x06, 0x01 });
                    request(new byte[] { 0x02, 0x00, 0x00 });
                    sendObject(0x01, initStream, 0, initStream.Length);

                    // Select the firmware (data) object: the reply carries its max size at 3..6,
                    // then the firmware goes in objects of up to that size.
                    int maxSizeFirmware = (int)BitConverter.ToUInt32(request(new byte[] { 0x06, 0x02 }), 3);
                    for (int offset = 0; offset < firmwareStream.Length; offset += maxSizeFirmware)
                    {
                        onUpdateStatusText("Firmware Process: " + offset / 1000 + " KB transferred out of " + firmwareStream.Length / 1000 + " KB");
                        sendObject(0x02, firmwareStream, offset, Math.Min(maxSizeFirmware, firmwareStream.Length - offset));
                        onUpdateProgressBar(4);
                    }
                }
                onUpdateStatusText("Firmware Process Complete.");
                onUpdateProgressBar(0);
                onUpdateProgrammerListView(esn);
            }
            catch (TimeoutException)
            {
                onErrorDialog("No reply from " + esn + " on " + comPort + ", please try again...");
            }
            catch (Exception ex)
            {
                onErrorDialog(ex.Message);
            }
        }

        /// <summary>
        /// Create (0x01 type size LE32), the bytes in data writes of 20 as over Bluetooth,
        /// calculate checksum (0x03, reply: offset LE32 at 3, CRC-32 LE32 at 7) compared with the
        /// CRC-32 of everything sent of this type so far, then execute (0x04).
        /// </summary>
        private static void sendObject(byte type, byte[] stream, int offset, int size)
        {
            request(new byte[] { 0x01, type, (byte)size, (byte)(size >> 8), (byte)(size >> 16), (byte)(size >> 24) });
            for (int i = offset; i < offset + size; i += 20)
            {
                byte[] data = new byte[Math.Min(20, offset + size - i) + 1];
                data[0] = 0x08;
                Array.Copy(stream, i, data, 1, data.Length - 1);
                request(data);
            }
            byte[] sent = new byte[offset + size];
            Array.Copy(stream, sent, sent.Length);
            if (BitConverter.ToUInt32(request(new byte[] { 0x03 }), 7) != Crc32.Compute(sent))
            {
                throw new Exception("CRC mismatch after " + sent.Length + " bytes, please try again...");
            }
            request(new byte[] { 0x04 });
        }

        /// <summary>
        /// Sends one SLIP-framed request (0xC0 ends it; 0xC0 inside becomes DB DC, 0xDB becomes
        /// DB DD) and, except for a data write, returns the decoded reply.
        /// </summary>
        private static byte[] request(byte[] req)
        {
            List<byte> packet = new List<byte>();
            foreach (byte b in req)
            {
                if (b == 0xC0)
                {
                    packet.AddRange(new byte[] { 0xDB, 0xDC });
                }
                else if (b == 0xDB)
                {
                    packet.AddRange(new byte[] { 0xDB, 0xDD });
                }
                else
                {
                    packet.Add(b);
                }
            }
            packet.Add(0xC0);
            serialPort.Write(packet.ToArray(), 0, packet.Count);
            if (req[0] == 0x08)
            {
                return null;
            }

            List<byte> reply = new List<byte>();
            while (true)
            {
                int b = serialPort.ReadByte();
                if (b == 0xC0)
                {
                    // An empty packet (a leading end byte) is skipped.
                    if (reply.Count > 0)
                    {
                        break;
                    }
                    continue;
                }
                if (b == 0xDB)
                {
                    b = (serialPort.ReadByte() == 0xDC) ? 0xC0 : 0xDB;
                }
                reply.Add((byte)b);
            }
            if (reply.Count < 3 || reply[0] != 0x60 || reply[1] != req[0] || reply[2] != 0x01)
            {
                throw new Exception("Unable to successfully run command 0x" + req[0].ToString("X2") + ", reply " + BitConverter.ToString(reply.ToArray()) + ", please try again...");
            }
            return reply.ToArray();
        }
    }
}
