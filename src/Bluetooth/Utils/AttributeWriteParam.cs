using System;

namespace SMARTONEB.Bluetooth.Utils
{
    /// <summary>
    /// One queued attribute write: the data for an attribute handle of a connection.
    /// </summary>
    class AttributeWriteParam
    {
        byte connection;
        UInt16 atthandle;
        byte[] data;

        public AttributeWriteParam(byte connection, UInt16 atthandle, byte[] data)
        {
            this.connection = connection;
            this.atthandle = atthandle;
            this.data = data;
        }

        public byte getConnection()
        {
            return connection;
        }

        public UInt16 getAtthandle()
        {
            return atthandle;
        }

        public byte[] getData()
        {
            return data;
        }
    }
}
