// Device stand-in: a unit's USB serial cable. Reads the unit's end of the cable's pty pair (the
// program's end is /dev/ttyUSB<n>): bytes starting with 0xAA are assembled into a frame by its LEN
// byte and answered by Unit.Handle; a lone AA (nothing or another AA after it) is the wake byte.
// Other bytes are SLIP packets of the serial firmware update (0xC0 ends a packet, DB DC = C0,
// DB DD = DB), handed to the unit's DfuTarget, and its response sent back SLIP-encoded.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

public class Cable : PtyEnd
{
    readonly Unit unit;

    public Cable(string path, Unit unit) : base(path)
    {
        this.unit = unit;
    }

    protected override void Loop()
    {
        string me = Path.GetFileName(path) + " (unit " + unit.Esn + "): ";
        int b = -1;
        while (true)
        {
            if (b < 0)
                b = Next(Timeout.Infinite);
            if (b == 0xAA)
            {
                int len = Next(300);
                if (len < 0 || len == 0xAA)
                {
                    Log.Line(me + "<- AA (wake)");
                    b = len;
                    continue;
                }
                var frame = new List<byte> { 0xAA, (byte)len };
                while (len >= 5 && len <= 50 && frame.Count < len && (b = Next(500)) >= 0)
                    frame.Add((byte)b);
                b = -1;
                if (frame.Count != len)
                {
                    Log.Line(me + "incomplete frame dropped: " + Log.Hex(frame.ToArray()));
                    continue;
                }
                Send(unit.Handle(frame.ToArray()));
                continue;
            }
            var packet = new List<byte>();
            for (; b >= 0 && b != 0xC0; b = Next(2000))
                packet.Add((byte)(b == 0xDB ? (Next(2000) == 0xDC ? 0xC0 : 0xDB) : b));
            bool ended = b == 0xC0;
            b = -1;
            if (!ended)
                Log.Line(me + "incomplete SLIP packet dropped (" + packet.Count + " bytes)");
            if (!ended || packet.Count == 0)
                continue;
            Log.Line(me + "<- DFU " + (packet[0] == 0x08 ? "data, " + (packet.Count - 1) + " bytes" : Log.Hex(packet.ToArray()))
                     + (unit.Muted ? " (muted, no reply)" : ""));
            byte[] response = unit.Muted ? null : unit.Dfu.Request(packet.ToArray());
            if (response != null)
            {
                Log.Line(me + "-> DFU " + Log.Hex(response));
                Send(response.SelectMany(x => x == 0xC0 ? new byte[] { 0xDB, 0xDC } : x == 0xDB ? new byte[] { 0xDB, 0xDD } : new[] { x })
                    .Concat(new byte[] { 0xC0 }).ToArray());
            }
        }
    }
}
