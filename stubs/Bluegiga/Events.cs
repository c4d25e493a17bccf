// Stand-in for the event types of the Bluegiga BGLib C# library: the event arguments BGLib.Parse
// fills from BGAPI event packets and their handler delegates, with only the fields the program reads.
namespace Bluegiga.BLE.Events.System
{
    public delegate void BootEventHandler(object sender, BootEventArgs e);

    public class BootEventArgs : global::System.EventArgs
    {
        public ushort major, minor, patch, build, ll_version;
        public byte protocol_version, hw;
    }
}

namespace Bluegiga.BLE.Events.Connection
{
    public delegate void StatusEventHandler(object sender, StatusEventArgs e);
    public delegate void DisconnectedEventHandler(object sender, DisconnectedEventArgs e);

    public class StatusEventArgs : global::System.EventArgs
    {
        public byte connection, flags, address_type, bonding;
        public byte[] address;
        public ushort conn_interval, timeout, latency;
    }

    /// <summary>
    /// Carries no fields here, unlike BGLib, whose class holds the connection handle and the
    /// disconnect reason.
    /// </summary>
    public class DisconnectedEventArgs : global::System.EventArgs
    {
    }
}

namespace Bluegiga.BLE.Events.ATTClient
{
    public delegate void GroupFoundEventHandler(object sender, GroupFoundEventArgs e);
    public delegate void FindInformationFoundEventHandler(object sender, FindInformationFoundEventArgs e);
    public delegate void ProcedureCompletedEventHandler(object sender, ProcedureCompletedEventArgs e);
    public delegate void AttributeValueEventHandler(object sender, AttributeValueEventArgs e);

    public class GroupFoundEventArgs : global::System.EventArgs
    {
        public byte connection;
        public ushort start, end;
        public byte[] uuid;
    }

    public class FindInformationFoundEventArgs : global::System.EventArgs
    {
        public ushort chrhandle;
        public byte[] uuid;
    }

    public class ProcedureCompletedEventArgs : global::System.EventArgs
    {
        public byte connection;
        public ushort chrhandle;
    }

    public class AttributeValueEventArgs : global::System.EventArgs
    {
        public ushort atthandle;
        public byte[] value;
    }
}

namespace Bluegiga.BLE.Events.GAP
{
    public delegate void ScanResponseEventHandler(object sender, ScanResponseEventArgs e);

    /// <summary>
    /// Leaves out the rssi and bond fields of the BGLib class, so the signal strength in each scan
    /// response cannot be read here.
    /// </summary>
    public class ScanResponseEventArgs : global::System.EventArgs
    {
        public byte packet_type, address_type;
        public byte[] sender, data;
    }
}
