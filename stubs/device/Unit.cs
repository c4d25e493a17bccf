// Device stand-in: one SmartOne unit (B, C or Solar). It holds its configuration blocks and
// state and answers the frames AA LEN CMD payload CRClo CRChi the configuration program sends, over
// its cable (Cable.cs) or the Bluetooth dongle.
using System;
using System.Collections.Generic;
using System.Linq;

public class Unit
{
    public uint Esn;
    public string Family; /* "B","C","Solar" */
    public byte[] Firmware; // version numbers as given: 2 → 7-byte reply, 3 → 8, 4 → 9, 6 → 11
    public bool Muted;
    public bool Corrupt; // replies carry a bad CRC
    public int Deaf = -1; // a command the unit neither acts on nor answers
    public bool Beaconing; // bit 1 of the power/pin byte (0xCC)
    public byte[] BleFirmware; /* 4 bytes a.b.c.d for the scan response */
    public DfuTarget Dfu;
    public int Vibration = 20;

    // Stored blocks by their query command: the payload bytes 3..LEN-3 of the frame.
    public readonly Dictionary<byte, byte[]> Blocks = new Dictionary<byte, byte[]>();
    // Write command → the query that reads the block back (0x4D has no query).
    public static readonly Dictionary<byte, byte> Writes = new Dictionary<byte, byte>
    {
        { 0x42, 0x43 }, { 0x45, 0x46 }, { 0x47, 0x48 }, { 0x23, 0x24 }, { 0xCE, 0xCF }, { 0xCC, 0xCD }, { 0x4D, 0x4D }
    };
    readonly DateTime started = DateTime.UtcNow;
    static readonly Random random = new Random();

    /// <summary>spec = ESN[:FAMILY[:FW]], e.g. 2100123:B:4.12 (see Program.cs).</summary>
    public Unit(string spec)
    {
        string[] p = spec.Split(':');
        Esn = uint.Parse(p[0]);
        Family = p.Length > 1 ? p[1] : FamilyOf(Esn);
        if (Family.ToLower() == "solar") Family = "Solar";
        if (Family != "B" && Family != "C" && Family != "Solar")
            throw new ArgumentException("family must be B, C or Solar: " + spec);
        string fw = p.Length > 2 ? p[2] : Family == "B" ? "4.12" : Family == "C" ? "18.14.2.1" : "1.0.2.3.4.5";
        Firmware = fw.Split('.').Select(byte.Parse).ToArray();
        if (new[] { 2, 3, 4, 6 }.Contains(Firmware.Length) == false)
            throw new ArgumentException("firmware takes 2, 3, 4 or 6 numbers: " + spec);
        BleFirmware = Firmware.Skip(Firmware.Length == 6 ? 2 : 0).Concat(new byte[4]).Take(4).ToArray();

        // Defaults that pass the program's checks: reporting once a day, tracking without motion
        // (sensitivity 12), accumulate/count off, accelerometer 2.8 / 2.0.
        Blocks[0x43] = new byte[] { 0x11, 3, 60, 120, 10, 20, 0, 0, 0, 0, 0, 0, 0x05, 0xA0 }.Concat(new byte[22]).ToArray();
        Blocks[0x46] = new byte[] { 0, 0, 0xA8, 0xC0, 0x05, 0xA0, 0, 0, 0, 0, 0x30, 5, 5, 200, 0, 200, 1 };
        Blocks[0x48] = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0, 0, 0, 0, 0, 0, 0x20 };
        Blocks[0x24] = new byte[] { 2, 8, 2, 0 };
        Blocks[0xCF] = new byte[] { 0 };
        Blocks[0xCD] = new byte[] { 0 };
        Blocks[0x4D] = new byte[] { 1 };
        // Engineering readings (0x17): high load, low load, board temperature, battery threshold,
        // battery voltage, temperature; volts as (raw/65536-0.45)*30, degrees as raw/256.
        Blocks[0x17] = new[] { Volts(3.55), Volts(3.45), 25 * 256, Volts(3.1), Volts(3.6), 23 * 256 }
            .SelectMany(v => new[] { (byte)(v >> 8), (byte)v }).ToArray();
        Blocks[0x12] = new byte[37];
        Blocks[0x13] = new byte[18];
        Blocks[0x18] = new byte[21];
        Dfu = new DfuTarget(this);
    }

    static int Volts(double v)
    {
        return (int)((v / 30 + 0.45) * 65536);
    }

    /// <summary>The family the program gives an ESN by its ranges.</summary>
    public static string FamilyOf(uint esn)
    {
        if (esn == 0 || (esn >= 2370000 && esn <= 2379999) || (esn >= 3300000 && esn <= 3399999) || (esn >= 4500340 && esn <= 4600999))
            return "Solar";
        if ((esn > 2599999 && esn < 2700000) || (esn > 4300000 && esn < 4399999))
            return "C";
        return "B";
    }

    /// <summary>One whole AA frame in, the reply frame out, or null when muted/no reply.</summary>
    public byte[] Handle(byte[] frame)
    {
        lock (this)
        {
            string me = "unit " + Esn + ": ";
            Log.Line(me + "<- " + Log.Hex(frame) + (Muted ? " (muted, no reply)" : ""));
            if (Muted || frame.Length > 2 && frame[2] == Deaf)
                return null;
            if (frame.Length < 5 || frame[1] != frame.Length || Crc16(frame, frame.Length - 2) != frame[frame.Length - 2] + (frame[frame.Length - 1] << 8))
            {
                Log.Line(me + "bad length or CRC, no reply");
                return null;
            }
            byte cmd = frame[2];
            byte[] data;
            if (Writes.ContainsKey(cmd))
            {
                byte key = Writes[cmd];
                if (frame.Length != Blocks[key].Length + 5)
                {
                    Log.Line(me + "wrong length for 0x" + cmd.ToString("X2") + ", no reply");
                    return null;
                }
                Store(key, frame.Skip(3).Take(frame.Length - 5).ToArray());
                data = new byte[0];
            }
            else if (cmd == 0x01)
                data = new[] { (byte)(Esn >> 24), (byte)(Esn >> 16), (byte)(Esn >> 8), (byte)Esn };
            else if (cmd == 0x05)
                data = Firmware;
            else if (cmd == 0x02 && Family != "B")
                data = new byte[] { (byte)(Family == "C" ? 3 : 4) };
            else if (cmd == 0xFD && frame.Length == 6)
                data = new[] { frame[3], Blocks[0x17][8], Blocks[0x17][9] };
            else if (cmd == 0x44)
                data = State();
            else if (cmd == 0x4B)
                data = new byte[] { 0, (byte)((Vibration + random.Next(4)) & 0x7F), 0 };
            else if (cmd != 0x4D && Blocks.ContainsKey(cmd))
                data = Blocks[cmd];
            else
                data = new byte[0]; // a command this unit does not know (the HW query on a B): 5-byte NAK
            byte[] reply = Frame(cmd, data);
            if (Corrupt)
                reply[reply.Length - 1] ^= 0xFF;
            Log.Line(me + "-> " + Log.Hex(reply) + (Corrupt ? " (CRC corrupted)" : ""));
            return reply;
        }
    }

    /// <summary>Stores a configuration block under its query command.</summary>
    public void Store(byte key, byte[] payload)
    {
        lock (this)
        {
            Blocks[key] = payload;
            if (key == 0xCD)
                Beaconing = (payload[0] & 0x02) != 0;
            Log.Line("unit " + Esn + ": stored block 0x" + key.ToString("X2") + ": " + Log.Hex(payload));
        }
    }

    // The 21 state bytes of the 0x44 reply (mode, minutes to the next report, accumulate residuals,
    // mean GPS search, GPS failures, transmissions, accumulations, counts, contact status).
    byte[] State()
    {
        byte[] op = Blocks[0x43], acc = Blocks[0x48];
        int now = (int)(DateTime.UtcNow - started).TotalMinutes, wake = 0, sent = 0;
        int interval = (op[12] << 8) + op[13];
        if ((op[0] & 0x80) != 0)
        {
            // Times of day: minutes to the nearest slot after the current GMT minute.
            int minute = (int)DateTime.UtcNow.TimeOfDay.TotalMinutes;
            wake = Enumerable.Range(0, 12).Select(i => (op[12 + 2 * i] << 8) + op[13 + 2 * i]).Where(t => t != 0)
                .Select(t => ((t - minute) % 1440 + 1440) % 1440).DefaultIfEmpty(0).Min();
        }
        else if (interval > 0)
        {
            wake = interval - now % interval;
            sent = now / interval;
        }
        Func<int, byte[]> accum = i => acc[i] == 0xFF && acc[i + 1] == 0xFF ? new byte[] { 0xFF, 0xFF } : new byte[2];
        return new byte[] { 0x11, (byte)(wake >> 8), (byte)wake, 0, 0, 0, 0, 35, 0, 0, (byte)(sent >> 8), (byte)sent }
            .Concat(accum(0)).Concat(accum(2)).Concat(accum(4))
            .Concat(new byte[] { (byte)(acc[6] == 0xFF ? 0xFF : 0), (byte)(acc[7] == 0xFF ? 0xFF : 0), 0 }).ToArray();
    }

    /// <summary>AA LEN CMD data CRClo CRChi.</summary>
    public static byte[] Frame(byte cmd, byte[] data)
    {
        byte[] f = new byte[data.Length + 5];
        f[0] = 0xAA;
        f[1] = (byte)f.Length;
        f[2] = cmd;
        data.CopyTo(f, 3);
        int crc = Crc16(f, f.Length - 2);
        f[f.Length - 2] = (byte)crc;
        f[f.Length - 1] = (byte)(crc >> 8);
        return f;
    }

    /// <summary>CRC-16 of the frames (reflected, polynomial 0x8408, initial 0xFFFF, inverted), as the
    /// program's CRCFunctions.crc16_lsb.</summary>
    public static int Crc16(byte[] data, int length)
    {
        int crc = 0xFFFF;
        for (int i = 0; i < length; i++)
        {
            crc ^= data[i];
            for (int j = 0; j < 8; j++)
                crc = (crc & 1) != 0 ? (crc >> 1) ^ 0x8408 : crc >> 1;
        }
        return ~crc & 0xFFFF;
    }
}
