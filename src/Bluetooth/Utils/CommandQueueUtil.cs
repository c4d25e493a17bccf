using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using Bluegiga;

namespace SMARTONEB.Bluetooth.Utils
{
    /// <summary>
    /// Builds the attribute writes of each Bluetooth operation as a queue and sends them one at a
    /// time. A UART queue starts by switching on the unit's TX notifications; BluetoothCommand sends
    /// the first frame when that write completes and each following frame when the reply it waits
    /// for has arrived.
    /// </summary>
    static class CommandQueueUtil
    {
        // Only builds the packet bytes; the caller's BGLib parses the replies.
        private static BGLib bglib = new BGLib();

        private static byte[] EnableNotifications = { 0x01, 0x00 };
        private static byte[] QueryESN = { 0xAA, 0x05, 0x01, 0x50, 0xD5 };
        private static byte[] QueryFirmware = { 0xAA, 0x05, 0x05, 0x74, 0x93 };
        private static byte[] QueryOperationalConfig = { 0xAA, 0x05, 0x43, 0x46, 0xB4 };
        private static byte[] QueryMotionCOLParameters = { 0xAA, 0x05, 0x46, 0xEB, 0xE3 };
        private static byte[] QueryAccCntParameters = { 0xAA, 0x05, 0x48, 0x95, 0x0A };
        private static byte[] QueryAccelerometerSensitivity = { 0xAA, 0x05, 0x24, 0xFF, 0xA3 };
        private static byte[] QuerySpeedAndHeadingConfig = { 0xAA, 0x05, 0xCF, 0x22, 0xFA };
        private static byte[] QueryPowerOnOffConfig = { 0xAA, 0x05, 0xCD, 0x30, 0xD9 };

        public static Queue<AttributeWriteParam> getQueryESNCommands(ConnectionProperties connection)
        {
            return getUARTCommands(connection, QueryESN, QueryFirmware);
        }

        public static Queue<AttributeWriteParam> getConfigurationCommands(ConnectionProperties connection)
        {
            return getUARTCommands(connection, QueryOperationalConfig, QueryMotionCOLParameters, QueryAccCntParameters,
                QueryAccelerometerSensitivity, QuerySpeedAndHeadingConfig, QueryPowerOnOffConfig);
        }

        public static Queue<AttributeWriteParam> getProgramConfigurationCommands(ConnectionProperties connection, global::Bluetooth.ConfigurationBytes configuration)
        {
            return getUARTCommands(connection, configuration.frames.ToArray());
        }

        public static Queue<AttributeWriteParam> getSendMessageCommands(ConnectionProperties connection, byte[] msg)
        {
            return getUARTCommands(connection, msg);
        }

        public static Queue<AttributeWriteParam> getDfuCommand(ConnectionProperties connection, byte[] command)
        {
            Queue<AttributeWriteParam> queue = new Queue<AttributeWriteParam>();
            queue.Enqueue(new AttributeWriteParam(connection.connectionHandle, connection.dfuCharacteristicHandle, command));
            return queue;
        }

        /// <summary>
        /// The notification switch on the TX configuration handle, then each frame to the RX handle.
        /// </summary>
        private static Queue<AttributeWriteParam> getUARTCommands(ConnectionProperties connection, params byte[][] frames)
        {
            Queue<AttributeWriteParam> queue = new Queue<AttributeWriteParam>();
            queue.Enqueue(new AttributeWriteParam(connection.connectionHandle, connection.txCharateristicConfigHandle, EnableNotifications));
            foreach (byte[] frame in frames)
            {
                queue.Enqueue(new AttributeWriteParam(connection.connectionHandle, connection.rxCharateristicHandle, frame));
            }
            return queue;
        }

        /// <summary>
        /// Sends the head of the queue, in attribute writes of at most 20 bytes with a 90 ms pause
        /// after each. An empty queue or a closed port sends nothing.
        /// </summary>
        public static void runNextAttrWriteCommand(SerialPort serialPort, Queue<AttributeWriteParam> attrWriteCommandQueue)
        {
            if (attrWriteCommandQueue.Count() != 0 && serialPort != null && serialPort.IsOpen)
            {
                AttributeWriteParam param = attrWriteCommandQueue.Dequeue();
                for (int i = 0; i < param.getData().Length; i += 20)
                {
                    byte[] cmd = bglib.BLECommandATTClientAttributeWrite(param.getConnection(), param.getAtthandle(), param.getData().Skip(i).Take(20).ToArray());
                    serialPort.Write(cmd, 0, cmd.Length);
                    Thread.Sleep(90);
                }
            }
        }
    }
}
