// Device stand-in: the Bluegiga BLE USB dongle and the units in its range. Reads BGAPI commands on
// the stand-in's end of the dongle's pty pair (the program's end is /dev/ttyACM0) and answers them
// as the dongle does (PROTOCOLS.md §5): a response to each command, then its events. While scanning
// every unit advertises four times a second: "SmartOne 0-<ESN>" (connectable, or scannable only
// when beaconing) and a scan response with the company 0x0576, the beaconing bit and the firmware
// a.b.c.d; a unit in its bootloader advertises "SmartOneDFU" from a second address. Muted units
// neither advertise nor answer. One connection (handle 0) at a time, to a GATT table where the
// UART service's RX and TX and the DFU characteristic lie at or after handle 0x1B and no other
// CCCD follows TX's:
//   application: 0x01-0x07 GAP, 0x08-0x0B GATT, 0x0C-0x18 device information, 0x19-0x1C DFU
//     (0x1B buttonless 8EC90003, 0x1C its CCCD), 0x1D-0x22 UART (0x1F RX, 0x21 TX, 0x22 TX's CCCD)
//   bootloader: 0x01-0x0B as above, 0x0C-0x11 DFU (0x0E control point, 0x0F its CCCD, 0x11 data point)
// Frames written to RX are gathered by their LEN byte, handed to the unit and its reply notified on
// TX in 20-byte pieces. Writing 01 to the buttonless characteristic (indications on) is answered
// 20 01 01; the unit then reboots into its bootloader when the program drops the link (or 3 s
// later), and leaves it after the program drops a link over which an image object was executed,
// or after 60 s. A link the program drops gets the response only: its connection_disconnected
// event would come after the program closed the port and, kept by the pty, reach the port's next
// user.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class Dongle : PtyEnd
{
    static readonly byte[] Cccd = U16(0x2902);
    static readonly byte[][] Gap = { U16(0x1800), U16(0x2A00), U16(0x2A01), U16(0x2A04) }, Gatt = { U16(0x1801), U16(0x2A05), Cccd };
    static readonly List<byte[][]> App = Table(Gap, Gatt,
        new[] { U16(0x180A), U16(0x2A29), U16(0x2A24), U16(0x2A25), U16(0x2A27), U16(0x2A26), U16(0x2A28) },
        new[] { U16(0xFE59), Nordic(3), Cccd },
        new[] { Uart(1), Uart(2), Uart(3), Cccd });
    static readonly List<byte[][]> Boot = Table(Gap, Gatt, new[] { U16(0xFE59), Nordic(1), Cccd, Nordic(2) });
    static readonly int Rx = Handle(App, Uart(2)), Tx = Handle(App, Uart(3)), Buttonless = Handle(App, Nordic(3)),
        ControlPoint = Handle(Boot, Nordic(1)), DataPoint = Handle(Boot, Nordic(2));

    readonly List<Unit> units;
    bool scanning;
    DateTime nextRound;
    readonly Dictionary<Unit, DateTime> boot = new Dictionary<Unit, DateTime>(); // units in their bootloader, until when
    Unit peer;              // the unit connected, or null
    bool peerBoot;          // connected to its bootloader
    readonly Dictionary<int, byte> cccd = new Dictionary<int, byte>();
    readonly List<byte> rx = new List<byte>();
    DateTime? reboot;       // buttonless switch done: the unit reboots at the link's end or then

    public Dongle(string ttyPath, List<Unit> units) : base(ttyPath)
    {
        this.units = units;
        Log.Line("dongle on " + ttyPath);
    }

    protected override void Loop()
    {
        while (true)
        {
            int b = Next(100);
            if (reboot <= DateTime.Now)
            {
                Send(0x80, 3, 4, U8(0), U16(0x0213));
                Drop("the unit left it");
            }
            if (scanning && nextRound <= DateTime.Now)
            {
                nextRound = DateTime.Now.AddMilliseconds(250);
                Advertise();
            }
            if (b < 0)
                continue;
            if ((b & 0xF8) != 0)
            {
                Log.Line("dongle: byte " + b.ToString("X2") + " starts no command, dropped");
                continue;
            }
            var packet = new List<byte> { (byte)b };
            while ((packet.Count < 4 || packet.Count < 4 + ((packet[0] & 7) << 8 | packet[1])) && (b = Next(500)) >= 0)
                packet.Add((byte)b);
            if (b < 0)
                Log.Line("dongle: incomplete command dropped: " + Log.Hex(packet.ToArray()));
            else
                Command(packet[2], packet[3], packet.Skip(4).ToArray());
        }
    }

    void Command(byte cls, byte id, byte[] p)
    {
        if (cls == 3 && id == 0)
        {
            // connection_disconnect
            bool connected = peer != null && p[0] == 0;
            Send(0, 3, 0, U8(p[0]), U16(connected ? 0 : 0x0186));
            if (connected)
                Drop("the program dropped it");
        }
        else if (cls == 6 && id == 7)
            Send(0, 6, 7, U16(0)); // gap_set_scan_parameters
        else if (cls == 6 && id == 2)
        {
            Send(0, 6, 2, U16(0)); // gap_discover
            if (!scanning)
                Log.Line("dongle: scanning");
            scanning = true;
        }
        else if (cls == 6 && id == 4)
        {
            Send(0, 6, 4, U16(scanning ? 0 : 0x0181)); // gap_end_procedure
            if (scanning)
                Log.Line("dongle: scan ended");
            scanning = false;
        }
        else if (cls == 6 && id == 3)
            Connect(p.Take(6).ToArray(), p);
        else if (cls == 4 && (id == 1 || id == 3 || id == 5))
            Attclient(id, p);
        else
            Log.Line("dongle: command class " + cls + " id " + id + " is not one the program uses, no response");
    }

    // gap_connect_direct: address, address type, interval min and max, timeout, latency.
    void Connect(byte[] address, byte[] p)
    {
        Send(0, 6, 3, U16(scanning || peer != null ? 0x0181 : 0), U8(0));
        if (scanning || peer != null)
            return;
        lock (units)
        {
            peer = units.FirstOrDefault(u => !u.Muted && (InBoot(u) || !u.Beaconing) && Address(u, InBoot(u)).SequenceEqual(address));
        }
        if (peer == null)
        {
            Log.Line("dongle: nothing connectable at " + Log.Hex(address));
            return;
        }
        peerBoot = InBoot(peer);
        cccd.Clear();
        rx.Clear();
        reboot = null;
        Log.Line("dongle: connected to unit " + peer.Esn + (peerBoot ? " (bootloader)" : ""));
        Send(0x80, 3, 0, U8(0), U8(0x05), address, U8(p[6]), p.Skip(7).Take(2).ToArray(), p.Skip(11).Take(4).ToArray(), U8(0xFF));
    }

    void Attclient(byte id, byte[] p)
    {
        if (peer == null || p[0] != 0)
        {
            Send(0, 4, id, U8(p[0]), U16(0x0186));
            return;
        }
        Send(0, 4, id, U8(0), U16(0));
        List<byte[][]> table = peerBoot ? Boot : App;
        int start = p[1] | p[2] << 8, end = p[3] | p[4] << 8;
        if (id == 5)
        {
            Write(start, p.Skip(4).Take(p[3]).ToArray());
            return;
        }
        // read_by_group_type (primary services, 0x2800) or find_information over start..end
        bool found = false;
        for (int h = Math.Max(start, 1); h <= Math.Min(end, table.Count); h++)
        {
            if (id == 3)
                Send(0x80, 4, 4, U8(0), U16(h), U8Array(table[h - 1][0]));
            else if (table[h - 1].Length == 2 && p.Skip(6).SequenceEqual(U16(0x2800)))
            {
                int last = h;
                while (last < table.Count && table[last].Length != 2)
                    last++;
                Send(0x80, 4, 2, U8(0), U16(h), U16(last), U8Array(table[h - 1][1]));
            }
            else
                continue;
            found = true;
        }
        Send(0x80, 4, 1, U8(0), U16(found ? 0 : 0x040A), U16(end));
    }

    // attclient_attribute_write: the completion, then what the unit does with the value.
    void Write(int handle, byte[] value)
    {
        string me = "dongle: unit " + peer.Esn + ": ";
        List<byte[][]> table = peerBoot ? Boot : App;
        bool button = !peerBoot && handle == Buttonless;
        // the buttonless switch answers by indication, so it refuses a write while they are off
        Send(0x80, 4, 1, U8(0), U16(button && (Flags(handle + 1) & 2) == 0 ? 0x04FD : 0), U16(handle));
        if (handle >= 1 && handle <= table.Count && table[handle - 1][0].SequenceEqual(Cccd) && value.Length == 2)
        {
            cccd[handle] = value[0];
            Log.Line(me + "CCCD 0x" + handle.ToString("X4") + " = " + Log.Hex(value));
        }
        else if (!peerBoot && handle == Rx)
            Uart(value);
        else if (button && (Flags(handle + 1) & 2) != 0 && value.Length > 0)
        {
            Log.Line(me + "buttonless switch <- " + Log.Hex(value) + (peer.Muted ? " (muted, no reply)" : ""));
            if (peer.Muted)
                return;
            Notify(handle, 2, new byte[] { 0x20, value[0], (byte)(value[0] == 0x01 ? 0x01 : 0x02) });
            if (value[0] == 0x01)
                reboot = DateTime.Now.AddSeconds(3);
        }
        else if (peerBoot && handle == ControlPoint && value.Length > 0)
        {
            Log.Line(me + "DFU <- " + Log.Hex(value) + (peer.Muted ? " (muted, no reply)" : ""));
            byte[] response = peer.Muted ? null : peer.Dfu.Request(value);
            if (response != null && (Flags(ControlPoint + 1) & 1) != 0)
            {
                Log.Line(me + "DFU -> " + Log.Hex(response));
                Notify(handle, 1, response);
            }
        }
        else if (peerBoot && handle == DataPoint && !peer.Muted)
            peer.Dfu.Data(value);
    }

    // Pieces written to RX: whole frames (AA LEN ...) go to the unit, its reply comes back on TX.
    void Uart(byte[] value)
    {
        rx.AddRange(value);
        while (rx.Count >= 2 && rx.Count >= rx[1])
        {
            if (rx[0] != 0xAA || rx[1] < 5)
            {
                Log.Line("dongle: unit " + peer.Esn + ": RX bytes that start no frame dropped: " + Log.Hex(rx.ToArray()));
                rx.Clear();
                return;
            }
            byte[] frame = rx.Take(rx[1]).ToArray();
            rx.RemoveRange(0, frame.Length);
            byte[] reply = peer.Handle(frame);
            if (reply != null && (Flags(Tx + 1) & 1) == 0)
                Log.Line("dongle: unit " + peer.Esn + ": TX notifications are off, reply not sent");
            else if (reply != null)
                Notify(Tx, 1, reply);
        }
    }

    byte Flags(int handle)
    {
        byte value;
        return cccd.TryGetValue(handle, out value) ? value : (byte)0;
    }

    // attclient_attribute_value events (type 1 notification, 2 indication), 20 bytes each at most.
    void Notify(int handle, byte type, byte[] value)
    {
        for (int i = 0; i < value.Length; i += 20)
            Send(0x80, 4, 5, U8(0), U16(handle), U8(type), U8Array(value.Skip(i).Take(20).ToArray()));
    }

    // The link ends: a unit that did the buttonless switch reboots into its bootloader; a
    // bootloader that executed an image object starts it.
    void Drop(string why)
    {
        Unit u = peer;
        peer = null;
        Log.Line("dongle: link to unit " + u.Esn + " closed, " + why);
        if (reboot != null)
        {
            u.Dfu.Updated = false;
            Log.Line("dongle: unit " + u.Esn + " reboots into its bootloader (SmartOneDFU)");
        }
        if (peerBoot && u.Dfu.Updated)
        {
            boot.Remove(u);
            Log.Line("dongle: unit " + u.Esn + " starts its new image");
        }
        else if (peerBoot || reboot != null)
            boot[u] = DateTime.Now.AddSeconds(60);
        reboot = null;
    }

    bool InBoot(Unit u)
    {
        DateTime until;
        return boot.TryGetValue(u, out until) && until > DateTime.Now;
    }

    // One round of gap_scan_response events, for each unit that is not muted nor connected.
    void Advertise()
    {
        List<Unit> list;
        lock (units)
            list = units.ToList();
        for (int i = 0; i < list.Count; i++)
        {
            Unit u = list[i];
            byte rssi = (byte)(-45 - 4 * i);
            if (u.Muted || u == peer)
                continue;
            if (InBoot(u))
            {
                Send(0x80, 6, 0, U8(rssi), U8(0), Address(u, true), U8(0), U8(0xFF),
                    U8Array(Ad(0x01, 0x06).Concat(Ad(0x03, 0x59, 0xFE)).Concat(Ad(0x09, Encoding.ASCII.GetBytes("SmartOneDFU"))).ToArray()));
                continue;
            }
            Send(0x80, 6, 0, U8(rssi), U8(u.Beaconing ? 6 : 0), Address(u, false), U8(0), U8(0xFF),
                U8Array(Ad(0x01, 0x06).Concat(Ad(0x09, Encoding.ASCII.GetBytes("SmartOne 0-" + u.Esn))).ToArray()));
            // manufacturer data: company 0x0576, ESN, two feature bytes (bit 8: beaconing), firmware
            byte[] data = new byte[] { 0x76, 0x05, (byte)(u.Esn >> 24), (byte)(u.Esn >> 16), (byte)(u.Esn >> 8), (byte)u.Esn, 0, 0, (byte)(u.Beaconing ? 1 : 0) }
                .Concat(u.BleFirmware).ToArray();
            Send(0x80, 6, 0, U8(rssi), U8(4), Address(u, false), U8(0), U8(0xFF), U8Array(Ad(0xFF, data)));
        }
    }

    // bd_addr (little-endian): the ESN in 7-bit pieces, then 0 (application) or 1 (bootloader).
    static byte[] Address(Unit u, bool bootloader)
    {
        return Enumerable.Range(0, 5).Select(i => (byte)(u.Esn >> 7 * i & 0x7F)).Concat(new[] { (byte)(bootloader ? 1 : 0) }).ToArray();
    }

    // One BGAPI packet: kind 0 response, 0x80 event; class, id, payload.
    void Send(byte kind, byte cls, byte id, params byte[][] parts)
    {
        byte[] payload = parts.SelectMany(x => x).ToArray();
        byte[] packet = new byte[] { (byte)(kind | payload.Length >> 8), (byte)payload.Length, cls, id }.Concat(payload).ToArray();
        Send(packet);
    }

    // A GATT table: entry h-1 is handle h, its type; a service declaration (0x2800) also holds the
    // service's UUID. Each characteristic gets a declaration (0x2803) before its value.
    static List<byte[][]> Table(params byte[][][] services)
    {
        var table = new List<byte[][]>();
        foreach (byte[][] s in services)
        {
            table.Add(new[] { U16(0x2800), s[0] });
            foreach (byte[] c in s.Skip(1))
            {
                if (!c.SequenceEqual(Cccd))
                    table.Add(new[] { U16(0x2803) });
                table.Add(new[] { c });
            }
        }
        return table;
    }

    static int Handle(List<byte[][]> table, byte[] uuid)
    {
        return table.FindIndex(a => a.Length == 1 && a[0].SequenceEqual(uuid)) + 1;
    }

    // 128-bit UUIDs as BGAPI carries them (byte-reversed): 6E40000n-B5A3-F393-E0A9-E5DCC2CA9E9E and
    // 8EC9000n-F315-4F60-9FB8-838830DAEA50.
    static byte[] Uart(byte n)
    {
        return new byte[] { 0x9E, 0xCA, 0xDC, 0x24, 0x0E, 0xE5, 0xA9, 0xE0, 0x93, 0xF3, 0xA3, 0xB5, n, 0x00, 0x40, 0x6E };
    }

    static byte[] Nordic(byte n)
    {
        return new byte[] { 0x50, 0xEA, 0xDA, 0x30, 0x88, 0x83, 0xB8, 0x9F, 0x60, 0x4F, 0x15, 0xF3, n, 0x00, 0xC9, 0x8E };
    }

    // An advertising data structure: length, type, data.
    static byte[] Ad(byte type, params byte[] data)
    {
        return new[] { (byte)(data.Length + 1), type }.Concat(data).ToArray();
    }

    static byte[] U8Array(byte[] data)
    {
        return new[] { (byte)data.Length }.Concat(data).ToArray();
    }

    static byte[] U8(int value)
    {
        return new[] { (byte)value };
    }

    static byte[] U16(int value)
    {
        return new[] { (byte)value, (byte)(value >> 8) };
    }
}
