// Device stand-in: a unit's firmware-update bootloader (Nordic Secure DFU objects), reached over the
// cable (SLIP packets, Cable.cs) and over Bluetooth (control and data points, Dongle.cs). Requests
// are an opcode and its fields; each but a serial data write (0x08) is answered 60 opcode result
// fields. The init packet comes as one command object (type 1), the image as data objects (type 2)
// of at most DataMax bytes; the client compares the CRC-32 the bootloader reports for each with its
// own. Each executed data object is logged and the image so far is written to <esn>.bin in the
// stand-in's folder (its first argument).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public class DfuTarget
{
    const int CommandMax = 512, DataMax = 1024; // 1 KB objects: a small image takes several
    const byte Success = 0x01, NotSupported = 0x02, InvalidParameter = 0x03, InsufficientResources = 0x04, NotPermitted = 0x08;

    readonly Unit unit;
    readonly List<byte> command = new List<byte>(); // the command object (init packet) being received
    readonly List<byte> image = new List<byte>();   // the executed data objects, then the current one
    byte[] init;             // the executed init packet
    int type, size;          // type and size of the object last created
    int executed;            // image bytes in executed data objects
    public bool Updated;     // a data object was executed (the Dongle clears it when the unit enters the bootloader)

    public DfuTarget(Unit unit)
    {
        this.unit = unit;
    }

    public byte[] Request(byte[] request)
    {
        lock (this)
        {
            byte op = request[0];
            List<byte> stream = type == 1 ? command : image;
            if (op == 0x08)
            {
                Data(request.Skip(1).ToArray());
                return null;
            }
            if (op == 0x06 && request.Length == 2 && (request[1] == 1 || request[1] == 2))
            {
                stream = request[1] == 1 ? command : image;
                return Response(op, Success, Le(request[1] == 1 ? CommandMax : DataMax), Le(stream.Count), Le(Crc32(stream)));
            }
            if (op == 0x02 && request.Length == 3)
                return Response(op, Success);
            if (op == 0x01 && request.Length == 6 && (request[1] == 1 || request[1] == 2))
            {
                int length = BitConverter.ToInt32(request, 2);
                if (length > (request[1] == 1 ? CommandMax : DataMax))
                    return Response(op, InsufficientResources);
                if (request[1] == 2 && init == null)
                    return Response(op, NotPermitted);
                type = request[1];
                size = length;
                if (type == 1)
                    command.Clear();
                else
                    image.RemoveRange(executed, image.Count - executed); // an object never executed is dropped
                return Response(op, Success);
            }
            if (op == 0x03)
                return Response(op, Success, Le(stream.Count), Le(Crc32(stream)));
            if (op == 0x04)
            {
                if (type == 0 || (type == 1 ? command.Count : image.Count - executed) != size)
                    return Response(op, NotPermitted);
                string me = "unit " + unit.Esn + ": DFU ";
                if (type == 1)
                {
                    init = command.ToArray();
                    image.Clear();
                    executed = 0;
                    Log.Line(me + "init packet executed, " + init.Length + " bytes, CRC-32 " + Crc32(init).ToString("X8"));
                }
                else
                {
                    executed = image.Count;
                    Updated = true;
                    string file = Path.Combine(Environment.GetCommandLineArgs()[1], unit.Esn + ".bin");
                    File.WriteAllBytes(file, image.ToArray());
                    Log.Line(me + "data object executed, image now " + image.Count + " bytes, CRC-32 " + Crc32(image).ToString("X8") + ", written to " + file);
                }
                return Response(op, Success);
            }
            return Response(op, new byte[] { 0x01, 0x02, 0x03, 0x04, 0x06 }.Contains(op) ? InvalidParameter : NotSupported);
        }
    }

    /// <summary>Bytes written to the data point: they go to the object last created.</summary>
    public void Data(byte[] bytes)
    {
        lock (this)
            if (type != 0)
                (type == 1 ? command : image).AddRange(bytes);
    }

    static byte[] Response(byte op, byte result, params byte[][] fields)
    {
        return new byte[] { 0x60, op, result }.Concat(fields.SelectMany(f => f)).ToArray();
    }

    static byte[] Le(long value)
    {
        return BitConverter.GetBytes((uint)value);
    }

    /// <summary>CRC-32 (reflected polynomial 0xEDB88320, initial and final 0xFFFFFFFF).</summary>
    public static uint Crc32(IEnumerable<byte> data)
    {
        uint crc = 0xFFFFFFFF;
        foreach (byte b in data)
        {
            crc ^= b;
            for (int i = 0; i < 8; i++)
                crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
        }
        return ~crc;
    }
}
