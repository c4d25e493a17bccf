// Stand-in for the Bluegiga BGLib C# library (the BGAPI interface of the BLED112 BLE USB dongle).
// The BLECommand… methods build BGAPI command packets, SendCommand writes them to the dongle's
// serial port, and Parse assembles the bytes the dongle sends back into packets and raises the
// matching BLEEvent… with its fields decoded. Responses to commands are parsed and ignored. Only the
// members the program uses are here.
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using Bluegiga.BLE.Events.ATTClient;
using Bluegiga.BLE.Events.Connection;
using Bluegiga.BLE.Events.GAP;
using Bluegiga.BLE.Events.System;

namespace Bluegiga
{
    public class BGLib
    {
        public event BootEventHandler BLEEventSystemBoot;
        public event ScanResponseEventHandler BLEEventGAPScanResponse;
        public event StatusEventHandler BLEEventConnectionStatus;
        public event DisconnectedEventHandler BLEEventConnectionDisconnected;
        public event GroupFoundEventHandler BLEEventATTClientGroupFound;
        public event FindInformationFoundEventHandler BLEEventATTClientFindInformationFound;
        public event ProcedureCompletedEventHandler BLEEventATTClientProcedureCompleted;
        public event AttributeValueEventHandler BLEEventATTClientAttributeValue;

        private List<byte> packet = new List<byte>();
        private SerialPort readPort;

        public byte[] BLECommandConnectionDisconnect(byte connection)
        {
            return command(3, 0, new byte[] { connection });
        }

        public byte[] BLECommandATTClientReadByGroupType(byte connection, ushort start, ushort end, byte[] uuid)
        {
            return command(4, 1, new byte[] { connection }, uint16(start), uint16(end), new byte[] { (byte)uuid.Length }, uuid);
        }

        public byte[] BLECommandATTClientFindInformation(byte connection, ushort start, ushort end)
        {
            return command(4, 3, new byte[] { connection }, uint16(start), uint16(end));
        }

        public byte[] BLECommandATTClientAttributeWrite(byte connection, ushort atthandle, byte[] data)
        {
            return command(4, 5, new byte[] { connection }, uint16(atthandle), new byte[] { (byte)data.Length }, data);
        }

        public byte[] BLECommandGAPDiscover(byte mode)
        {
            return command(6, 2, new byte[] { mode });
        }

        public byte[] BLECommandGAPConnectDirect(byte[] address, byte addr_type, ushort conn_interval_min, ushort conn_interval_max, ushort timeout, ushort latency)
        {
            return command(6, 3, address, new byte[] { addr_type }, uint16(conn_interval_min), uint16(conn_interval_max), uint16(timeout), uint16(latency));
        }

        public byte[] BLECommandGAPEndProcedure()
        {
            return command(6, 4);
        }

        public byte[] BLECommandGAPSetScanParameters(ushort scan_interval, ushort scan_window, byte active)
        {
            return command(6, 7, uint16(scan_interval), uint16(scan_window), new byte[] { active });
        }

        public ushort SendCommand(SerialPort port, byte[] cmd)
        {
            port.Write(cmd, 0, cmd.Length);
            // Mono never raises SerialPort.DataReceived, through which the program feeds Parse, so
            // under Mono the port written to is read here and its bytes go to Parse.
            if (port != readPort && Type.GetType("Mono.Runtime") != null)
            {
                readPort = port;
                new Thread(() => readReplies(port)) { IsBackground = true }.Start();
            }
            return 0;
        }

        private void readReplies(SerialPort port)
        {
            try
            {
                while (port.IsOpen)
                {
                    if (port.BytesToRead == 0)
                    {
                        Thread.Sleep(10);
                        continue;
                    }
                    byte[] data = new byte[port.BytesToRead];
                    port.Read(data, 0, data.Length);
                    foreach (byte b in data)
                    {
                        Parse(b);
                    }
                }
            }
            catch (InvalidOperationException)
            {
                // The port was closed by another thread.
            }
        }

        /// <summary>
        /// Takes one received byte. A packet is a 4-byte header (message type and length, class,
        /// id) and its payload; when the last byte is in, an event packet is raised.
        /// </summary>
        public ushort Parse(byte ch)
        {
            // Bits 6..3 of the first byte are the technology, 0 for Bluetooth Smart; other bytes
            // cannot start a packet and are dropped.
            if (packet.Count == 0 && (ch & 0x78) != 0)
            {
                return 0;
            }
            packet.Add(ch);
            if (packet.Count < 4 || packet.Count < 4 + (((packet[0] & 0x07) << 8) | packet[1]))
            {
                return 0;
            }
            byte[] p = packet.GetRange(4, packet.Count - 4).ToArray();
            int type = packet[0] & 0x80, classId = packet[2], id = packet[3];
            packet.Clear();
            if (type == 0)
            {
                // Response packets, which have the type bit clear, are dropped here without being
                // raised, while the real BGLib raises the matching BLEResponse event for each of
                // them.
                return 0;
            }
            if (classId == 0 && id == 0 && BLEEventSystemBoot != null)
            {
                BLEEventSystemBoot(this, new BootEventArgs { major = uint16(p, 0), minor = uint16(p, 2), patch = uint16(p, 4), build = uint16(p, 6),
                    ll_version = uint16(p, 8), protocol_version = p[10], hw = p[11] });
            }
            else if (classId == 3 && id == 0 && BLEEventConnectionStatus != null)
            {
                BLEEventConnectionStatus(this, new StatusEventArgs { connection = p[0], flags = p[1], address = bytes(p, 2, 6), address_type = p[8],
                    conn_interval = uint16(p, 9), timeout = uint16(p, 11), latency = uint16(p, 13), bonding = p[15] });
            }
            else if (classId == 3 && id == 4 && BLEEventConnectionDisconnected != null)
            {
                // This stub raises the disconnected event with no fields set, while the real BGLib
                // decodes the connection handle and the reason into it.
                BLEEventConnectionDisconnected(this, new DisconnectedEventArgs());
            }
            else if (classId == 4 && id == 1 && BLEEventATTClientProcedureCompleted != null)
            {
                // The result code at offset 1 is left unset here, while the real BGLib fills it in
                // along with the connection and characteristic handle.
                BLEEventATTClientProcedureCompleted(this, new ProcedureCompletedEventArgs { connection = p[0], chrhandle = uint16(p, 3) });
            }
            else if (classId == 4 && id == 2 && BLEEventATTClientGroupFound != null)
            {
                BLEEventATTClientGroupFound(this, new GroupFoundEventArgs { connection = p[0], start = uint16(p, 1), end = uint16(p, 3), uuid = bytes(p, 6, p[5]) });
            }
            else if (classId == 4 && id == 4 && BLEEventATTClientFindInformationFound != null)
            {
                // The connection handle at offset 0 is not decoded here, while the real BGLib sets
                // it.
                BLEEventATTClientFindInformationFound(this, new FindInformationFoundEventArgs { chrhandle = uint16(p, 1), uuid = bytes(p, 4, p[3]) });
            }
            else if (classId == 4 && id == 5 && BLEEventATTClientAttributeValue != null)
            {
                // The connection handle and the value type at offset 3 are not decoded here, while
                // the real BGLib sets both.
                BLEEventATTClientAttributeValue(this, new AttributeValueEventArgs { atthandle = uint16(p, 1), value = bytes(p, 5, p[4]) });
            }
            else if (classId == 6 && id == 0 && BLEEventGAPScanResponse != null)
            {
                // The RSSI at offset 0 and the bond handle at offset 9 are skipped in this stub,
                // while the real BGLib decodes them into the event.
                BLEEventGAPScanResponse(this, new ScanResponseEventArgs { packet_type = p[1], sender = bytes(p, 2, 6), address_type = p[8], data = bytes(p, 11, p[10]) });
            }
            return 0;
        }

        private static byte[] command(byte classId, byte commandId, params byte[][] parts)
        {
            List<byte> cmd = new List<byte> { 0, 0, classId, commandId };
            foreach (byte[] part in parts)
            {
                cmd.AddRange(part);
            }
            cmd[0] = (byte)(((cmd.Count - 4) >> 8) & 0x07);
            cmd[1] = (byte)(cmd.Count - 4);
            return cmd.ToArray();
        }

        private static byte[] uint16(ushort value)
        {
            return new byte[] { (byte)value, (byte)(value >> 8) };
        }

        private static ushort uint16(byte[] p, int offset)
        {
            return (ushort)(p[offset] | (p[offset + 1] << 8));
        }

        private static byte[] bytes(byte[] p, int offset, int count)
        {
            byte[] result = new byte[count];
            Array.Copy(p, offset, result, 0, count);
            return result;
        }
    }
}
