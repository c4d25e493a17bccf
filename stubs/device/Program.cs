// Device stand-in: SmartOne units this machine lacks, on their USB serial cables (pty pairs made
// by stubs/standin) and on the Bluetooth dongle. Prints one line for each frame a unit receives and
// each configuration block it stores.
//
//   mono Device.exe <dir> [--dongle <tty>] <unit>...
//
// <unit> = ESN[:FAMILY[:FW]]
//   ESN     decimal, e.g. 2100123
//   FAMILY  B, C or Solar; left out, it follows the program's ESN ranges (Solar 2370000-2379999,
//           3300000-3399999, 4500340-4600999; C 2600000-2699999, 4300001-4399998; else B)
//   FW      dot-separated numbers the firmware query (0x05) returns; their count sets the reply:
//           2 = TI major.minor (7 bytes), 3 = TI major.minor.rc (8), 4 = TI major.minor + ARM
//           major.minor (9), 6 = TI major.minor + ARM major.minor.patch.release (11, as a Solar
//           answers). Defaults: B 4.12, C 18.14.2.1, Solar 1.0.2.3.4.5.
//   e.g. 2100123:B:4.12   2600123:C   2370123:Solar:1.0.2.3.4.5
// The n-th unit (from 0) answers on <dir>/unit<n>.pty when that exists; lines written to the FIFO <dir>/control
// change units while they run (commands in stubs/standin).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public static class Program
{
    public static void Main(string[] args)
    {
        string dir = args[0], dongle = null;
        var units = new List<Unit>();
        for (int i = 1; i < args.Length; i++)
        {
            if (args[i] == "--dongle")
                dongle = args[++i];
            else
                units.Add(new Unit(args[i]));
        }
        for (int n = 0; n < units.Count; n++)
        {
            string cable = Path.Combine(dir, "unit" + n + ".pty");
            Log.Line("unit " + units[n].Esn + " (" + units[n].Family + ", firmware " + string.Join(".", units[n].Firmware) + ") "
                     + (File.Exists(cable) ? "on unit" + n + ".pty" : "without a cable"));
            if (File.Exists(cable))
                new Cable(cable, units[n]).Start();
        }
        if (dongle != null)
            new Dongle(dongle, units).Start();
        Control(Path.Combine(dir, "control"), units);
    }

    // Reads control lines: set <esn> <cmd-hex> <payload-hex> | mute <esn> on|off |
    // corrupt <esn> on|off | deaf <esn> <cmd-hex>|off | remove <esn>.
    static void Control(string fifo, List<Unit> units)
    {
        if (!File.Exists(fifo))
        {
            Log.Line("stand-in ready (no control FIFO)");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
        var reader = new StreamReader(new FileStream(fifo, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1));
        Log.Line("stand-in ready");
        for (string line; (line = reader.ReadLine()) != null; )
        {
            string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                Unit u;
                lock (units)
                    u = units.FirstOrDefault(x => x.Esn == uint.Parse(w[1]));
                if (u == null)
                    throw new ArgumentException("no unit " + w[1]);
                if (w[0] == "set")
                {
                    byte cmd = Convert.ToByte(w[2], 16);
                    byte key = Unit.Writes.ContainsKey(cmd) ? Unit.Writes[cmd] : cmd;
                    byte[] payload = Hex(string.Concat(w.Skip(3)));
                    if (!u.Blocks.ContainsKey(key) || u.Blocks[key].Length != payload.Length)
                        throw new ArgumentException("no block 0x" + key.ToString("X2") + " of that length");
                    u.Store(key, payload);
                }
                else if (w[0] == "mute")
                    u.Muted = w[2] == "on";
                else if (w[0] == "corrupt")
                    u.Corrupt = w[2] == "on";
                else if (w[0] == "deaf")
                    u.Deaf = w[2] == "off" ? -1 : Convert.ToByte(w[2], 16);
                else if (w[0] == "remove")
                {
                    u.Muted = true;
                    lock (units)
                        units.Remove(u);
                }
                else
                    throw new ArgumentException("unknown command");
                Log.Line("control: " + line);
            }
            catch (Exception e)
            {
                Log.Line("control: " + line + " refused: " + e.Message);
            }
        }
    }

    static byte[] Hex(string hex)
    {
        return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();
    }
}

public static class Log
{
    public static void Line(string text)
    {
        lock (typeof(Log))
        {
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff ") + text);
            Console.Out.Flush();
        }
    }

    public static string Hex(byte[] data)
    {
        return BitConverter.ToString(data).Replace('-', ' ');
    }
}
