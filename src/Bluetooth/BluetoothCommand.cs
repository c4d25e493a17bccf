/*
 * Drives a Bluegiga BLE dongle over a serial port to find nearby sensors and talk to them one at a
 * time. Each device operation (detect, read, program, message, firmware) begins with scanDevices,
 * which resets shared state, opens the dongle port and collects advertisements for a set number of
 * seconds. During that scan, the handler links each radio address to an ESN parsed from the
 * advertised name, and records firmware version and mode from a matching scan response. The
 * operation then connects directly, and the connection, group and information handlers chain
 * service discovery that fills the characteristic handles. The calling thread blocks on
 * AutoResetEvents while the attribute value handler parses replies, advances the write queue and
 * signals, and bluetoothCommandCompleted reports the result and closes the port.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Bluegiga;
using Bluegiga.BLE.Events.ATTClient;
using Bluegiga.BLE.Events.Connection;
using Bluegiga.BLE.Events.GAP;
using SMARTONEB;
using SMARTONEB.Bluetooth.Events.UIEvents;
using SMARTONEB.Bluetooth.Utils;
using System.Windows.Forms;
using System.Management;

namespace Bluetooth
{
    /// <summary>
    /// One shared instance, reached through getInstance. Its fields describe a single scan and a
    /// single open connection, so running two operations at once would mix their handles and
    /// buffers.
    /// </summary>
    class BluetoothCommand
    {
        /// <summary>
        /// Scan length in seconds for detectDevice, programConfiguration and uploadFirmware. It
        /// also sets the progress bar total, e.g. 10 + 2 = 12 steps.
        /// </summary>
        public static int ScanIntervalInSeconds = 10;
        /// <summary>
        /// Scan length for detectDeviceInitial, which builds its device list from scan data alone
        /// without connecting.
        /// </summary>
        public static int ScanIntervalInSecondsInitial = 10;
        /// <summary>
        /// Added to ScanIntervalInSeconds to give the progress bar maximum in onUpdateProgressBar.
        /// </summary>
        static int ProgressBarConstant = 2;
        /// <summary>
        /// Values compared with ScanResponseEventArgs.packet_type. Types 0 and 6 are searched for
        /// the advertised name, and type 4 for the manufacturer data that carries the firmware
        /// version.
        /// </summary>
        static int PACKET_TYPE_ADVERTISEMENT = 0;
        static int PACKET_TYPE_SCAN_RESPONSE = 4;
        static int PACKET_TYPE_BEACONING = 6;

        static byte[] TorbevioCompanyID = new byte[] { 0x02, 0xE3 };
        /// <summary>
        /// Compared in reversed byte order with scan response bytes 2 and 3, so data[2] must be
        /// 0x76 and data[3] must be 0x05, the little-endian order of a BLE company identifier.
        /// </summary>
        static byte[] RenleDexCompanyID = new byte[] { 0x05, 0x76 };
        /// <summary>
        /// 128-bit UUIDs are kept in little-endian order as the dongle reports them. RX, TX and the
        /// service UUID matched in ATTClientGroupFoundEvent differ only in byte 12 (0x02, 0x03,
        /// 0x01).
        /// </summary>
        static byte[] RXCharateristicUUID = new byte[] { 0x9E, 0xCA, 0xDC, 0x24, 0x0E, 0xE5, 0xA9, 0xE0, 0x93, 0xF3, 0xA3, 0xB5, 0x02,
                                                         0x00, 0x40, 0x6E };
        static byte[] TXCharateristicUUID = new byte[] { 0x9E, 0xCA, 0xDC, 0x24, 0x0E, 0xE5, 0xA9, 0xE0, 0x93, 0xF3, 0xA3, 0xB5, 0x03,
                                                         0x00, 0x40, 0x6E };
        /// <summary>
        /// Matched during information discovery to find the handle that uploadFirmware writes to.
        /// </summary>
        static byte[] DfuCharacteristicUUID = new byte[] { 0x50, 0xEA, 0xDA, 0x30, 0x88, 0x83, 0xB8, 0x9F, 0x60, 0x4F, 0x15, 0xF3, 0x03,
                                                         0x00, 0xC9, 0x8E   };
        /// <summary>
        /// Little-endian 0x2902, the standard Client Characteristic Configuration descriptor. It is
        /// only accepted once the TX characteristic handle is known.
        /// </summary>
        static byte[] TXCharateristicConfigurationUUID = new byte[] { 0x02, 0x29 };
        /// <summary>
        /// Created on the first getInstance call.
        /// </summary>
        private static BluetoothCommand instance;
        /// <summary>
        /// Set by the attribute value handler when a reply sequence ends, and waited on with a
        /// timeout by the operations. init and disconnect recreate it, so a signal left over from
        /// an earlier connection cannot release a later wait.
        /// </summary>
        private static AutoResetEvent DataRetrieved;
        /// <summary>
        /// Set once the firmware version reply is parsed; detectDevice waits on it after
        /// DataRetrieved.
        /// </summary>
        private static AutoResetEvent FirmwareVersionRetrieved;
        /// <summary>
        /// Set when the TX configuration descriptor is found, the discovery step the operations
        /// wait for before sending writes.
        /// </summary>
        private static AutoResetEvent NordicServiceDiscovered;
        /// <summary>
        /// Builds the BGAPI commands and raises the events wired up in subscribeBGLibEvents.
        /// </summary>
        private BGLib bglib = new BGLib();
        /// <summary>
        /// Assigned by scanDevices from the dongle lookup; null after init until that lookup
        /// succeeds.
        /// </summary>
        private System.IO.Ports.SerialPort serialPort;
        private GeneralLogWrite logger = GeneralLogWrite.getInstance();
        /// <summary>
        /// ESN to the scan response that identified it. The stored sender and address_type are what
        /// every connect command uses.
        /// </summary>
        private Dictionary<int, ScanResponseEventArgs> discoveredDevicesDictionary = new Dictionary<int, ScanResponseEventArgs>();
        /// <summary>
        /// Pending attribute writes for the current operation. The handlers send the next one each
        /// time a qualifying reply or completed procedure arrives.
        /// </summary>
        private Queue<AttributeWriteParam> attrWriteCommandQueue = new Queue<AttributeWriteParam>();
        /// <summary>
        /// Keyed by the sender address bytes in hex. The inner dictionary holds a single
        /// "d-digits" name taken from the advertisement.
        /// </summary>
        Dictionary<string, Dictionary<string, string>> masterDictionary = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// ESN to a two-entry list: firmware version, then BEACONING or CONNECTABLE. Filled once
        /// per ESN from scan responses.
        /// </summary>
        Dictionary<int, List<string>> esnFirmwareDictionary = new Dictionary<int, List<string>>();
        /// <summary>
        /// ESNs whose scan response has already been processed, so firmware and mode are recorded
        /// only the first time.
        /// </summary>
        List<int> deviceNames = new List<int>();

        // For storing the bluetooth GATT connection context
        private byte connectionHandle;

        // Connected device's ESN.
        private UInt32 connectedDeviceESN;

        // Connected Device's Firmware Version.
        private String connectedDeviceFirmwareVersion;


        // For storing device general configuration.
        private byte[] deviceGeneralConfiguration;
        /// <summary>
        /// Sized in init to the byte counts the value handler reassembles: 22 bytes here, from a
        /// 20-byte packet plus a 2-byte packet.
        /// </summary>
        private byte[] motionAndChangeOfLocationParam;
        private byte[] accumulationAndCountSetup;
        private byte[] accelerometerSensitivity;
        /// <summary>
        /// 26 bytes in init, filled by a 20-byte packet at offset 0 and a 6-byte packet at offset
        /// 20.
        /// </summary>
        private byte[] stateInformation;
        private byte[] vibrationSensorStatus;
        private byte[] speedAndHeadingConfig;
        private byte[] powerOnOffConfig;

        /// <summary>
        /// True from the first general configuration packet until its last byte arrives. While it
        /// is set, bare 20-byte and 1-byte packets are treated as that reply's continuation.
        /// </summary>
        private bool isDeviceGeneralConfigurationRespond;
        /// <summary>
        /// While set, the next 2-byte packet is copied to offset 20 of the motion buffer.
        /// </summary>
        private bool isMotionAndChangeOfLocationParamRespond;
        /// <summary>
        /// While set, the next 2-byte packet is copied to offset 20 of the accumulation buffer.
        /// </summary>
        private bool isAccumulationAndCountSetup;
        /// <summary>
        /// While set, a 6-byte packet is taken as the state information tail and not as a speed or
        /// power reply.
        /// </summary>
        private bool isStateInformation;

        /// <summary>
        /// Stored as the second entry of esnFirmwareDictionary values and shown as the fourth
        /// column by detectDeviceInitial.
        /// </summary>
        private string DEVICE_MODE_BEACONING = "BEACONING";
        private string DEVICE_MODE_CONNECTABLE = "CONNECTABLE";

        // Whether the function ran successfully.
        private bool success;

        // For storing the bluetooth attribute context of the connection. 
        public UInt16 txCharateristicHandle;
        /// <summary>
        /// Zero means the handle was not found. The operations check that the TX config and RX
        /// handles are nonzero before sending, and ProcedureCompleted compares against the TX
        /// config handle.
        /// </summary>
        public UInt16 txCharateristicConfigHandle;
        public UInt16 rxCharateristicHandle;
        public UInt16 dfuCharacteristicHandle;

        // Bluetooth event subscription on and off.
        bool bglibEventsSubscribed = false;

        /// <summary>
        /// Until the first scanDevices call runs init, the buffers and wait events are still null.
        /// </summary>
        BluetoothCommand()
        {
            this.serialPort = null;
        }

        /// <summary>
        /// Returns the shared instance, creating it on the first call.
        /// </summary>
        public static BluetoothCommand getInstance()
        {

            if (instance == null)
            {
                instance = new BluetoothCommand();
            }
            return instance;
        }

        /// <summary>
        /// Resets everything a scan or connection leaves behind: the dictionaries, ESN, firmware
        /// placeholder, the fixed-size response buffers, the flags, three of the handles and the
        /// three wait events. It does not touch connectionHandle or the subscription flag, so the
        /// disconnect that scanDevices sends uses the last connection's handle.
        /// </summary>
        private void init()
        {
            this.serialPort = null;
            this.discoveredDevicesDictionary = new Dictionary<int, ScanResponseEventArgs>();
            this.esnFirmwareDictionary = new Dictionary<int, List<string>>();
            this.masterDictionary = new Dictionary<string, Dictionary<string, string>>();
            this.deviceNames = new List<int>();
            this.connectedDeviceESN = 0;
            // "?" marks a firmware version that has not been read; detectDevice checks for it.
            this.connectedDeviceFirmwareVersion = "?";
            this.deviceGeneralConfiguration = new byte[41];
            this.motionAndChangeOfLocationParam = new byte[22];
            this.accumulationAndCountSetup = new byte[22];
            this.accelerometerSensitivity = new byte[9];
            this.stateInformation = new byte[26];
            this.vibrationSensorStatus = new byte[8];
            this.speedAndHeadingConfig = new byte[6];
            this.powerOnOffConfig = new byte[6];
            this.isDeviceGeneralConfigurationRespond = false;
            this.isMotionAndChangeOfLocationParamRespond = false;
            this.isAccumulationAndCountSetup = false;
            this.isStateInformation = false;
            this.success = false;
            this.txCharateristicHandle = 0;
            this.txCharateristicConfigHandle = 0;
            this.rxCharateristicHandle = 0;
            FirmwareVersionRetrieved = new AutoResetEvent(false);
            DataRetrieved = new AutoResetEvent(false);
            NordicServiceDiscovered = new AutoResetEvent(false);
        }

        /// <summary>
        /// Attaches the six handlers only once. The flag keeps repeated calls, such as one per
        /// device in detectDevice, from adding duplicate handlers that would process every event
        /// twice.
        /// </summary>
        private void subscribeBGLibEvents()
        {
            if (!bglibEventsSubscribed)
            {
                this.bglib.BLEEventGAPScanResponse += new Bluegiga.BLE.Events.GAP.ScanResponseEventHandler(GAPScanResponseEvent);
                this.bglib.BLEEventConnectionStatus += new Bluegiga.BLE.Events.Connection.StatusEventHandler(ConnectionStatusEvent);
                this.bglib.BLEEventATTClientGroupFound += new Bluegiga.BLE.Events.ATTClient.GroupFoundEventHandler(ATTClientGroupFoundEvent);
                this.bglib.BLEEventATTClientFindInformationFound += new Bluegiga.BLE.Events.ATTClient.FindInformationFoundEventHandler(ATTClientFindInformationFoundEvent);
                this.bglib.BLEEventATTClientProcedureCompleted += new Bluegiga.BLE.Events.ATTClient.ProcedureCompletedEventHandler(ATTClientProcedureCompletedEvent);
                this.bglib.BLEEventATTClientAttributeValue += new Bluegiga.BLE.Events.ATTClient.AttributeValueEventHandler(ATTClientAttributeValueEvent);
                bglibEventsSubscribed = true;
            }
        }

        /// <summary>
        /// Removing with a new delegate works because delegates for the same method on the same
        /// instance compare equal.
        /// </summary>
        private void unsubscribeBGLibEvents()
        {

            if (bglibEventsSubscribed)
            {
                this.bglib.BLEEventGAPScanResponse -= new Bluegiga.BLE.Events.GAP.ScanResponseEventHandler(GAPScanResponseEvent);
                this.bglib.BLEEventConnectionStatus -= new Bluegiga.BLE.Events.Connection.StatusEventHandler(ConnectionStatusEvent);
                this.bglib.BLEEventATTClientGroupFound -= new Bluegiga.BLE.Events.ATTClient.GroupFoundEventHandler(ATTClientGroupFoundEvent);
                this.bglib.BLEEventATTClientFindInformationFound -= new Bluegiga.BLE.Events.ATTClient.FindInformationFoundEventHandler(ATTClientFindInformationFoundEvent);
                this.bglib.BLEEventATTClientProcedureCompleted -= new Bluegiga.BLE.Events.ATTClient.ProcedureCompletedEventHandler(ATTClientProcedureCompletedEvent);
                this.bglib.BLEEventATTClientAttributeValue -= new Bluegiga.BLE.Events.ATTClient.AttributeValueEventHandler(ATTClientAttributeValueEvent);
                bglibEventsSubscribed = false; // Clear Flag
            }
        }

        // Event raised
        public event DeviceDetectionCompletedEvent deviceDetectionCompletedEvent;
        public event DeviceDetectedEvent deviceDetectedEvent;
        public event ScanCanceledEvent scanCanceledEvent;
        public event ProgressBarUpdatedEvent updateProgressBarEvent;
        public event ConfigurationReadEvent configurationReadEvent;
        public event ConfigurationSavedEvent configurationSavedEvent;
        public event ErrorEvent errorOccurredEvent;
        public event SaveConfigProgressBarUpdatedEvent updateSaveConfigProgressBarEvent;
        public event DeviceSuccessfullyProgrammedEvent deviceProgrammedEvent;
        public event MessageSentEvent messageSentEvent;
        // detectDevice should be called after install CE driver
        public void detectDevice()
        {
            // Scans, then connects to each discovered device in turn, queries its ESN and firmware
            // version, and reports a row of key, firmware and port name. A device whose discovery
            // does not produce both TX config and RX handles within 5 s yields no row.
            scanDevices(BluetoothCommandType.DetectDevice, ScanIntervalInSeconds);
            foreach (KeyValuePair<int, ScanResponseEventArgs> item in discoveredDevicesDictionary)
            {
                // scanDevices detaches the handlers at its end, so they are attached again before
                // each connect.
                subscribeBGLibEvents();
                // Once this link is up, the connection status handler starts service discovery.
                bglib.SendCommand(serialPort, bglib.BLECommandGAPConnectDirect(item.Value.sender, item.Value.address_type, 32, 48, 256, 0));
                // Service Discovery should have been initiated once connected. Wait until Discovery Completed. 
                NordicServiceDiscovered.WaitOne(new TimeSpan(0, 0, 5));
                if (txCharateristicConfigHandle > 0 && rxCharateristicHandle > 0)
                {
                    // Only the first queued query is sent here. Later entries are sent from the
                    // value handler as each reply arrives.
                    this.attrWriteCommandQueue = CommandQueueUtil.getQueryESNCommands(new ConnectionProperties(connectionHandle, txCharateristicConfigHandle, rxCharateristicHandle, dfuCharacteristicHandle));
                    CommandQueueUtil.runNextAttrWriteCommand(serialPort, attrWriteCommandQueue);

                    // Waits up to 10 s for the ESN reply, then up to 10 s more for the firmware
                    // reply. A timeout just moves on with whatever has been parsed.
                    DataRetrieved.WaitOne(new TimeSpan(0, 0, 10));
                    FirmwareVersionRetrieved.WaitOne(new TimeSpan(0, 0, 10));
                    // Clears the handles and recreates the wait events, so the next device's waits
                    // start unsignalled.
                    disconnect(serialPort);
                    logger.generalLogWriting("connectedDeviceESN: " + connectedDeviceESN);
                    System.Windows.Forms.ListViewItem lvwDevice = new System.Windows.Forms.ListViewItem(new string[] {
                        "" + item.Key,
                        this.connectedDeviceFirmwareVersion,
                        serialPort.PortName
                     });
                    onDeviceDetected(lvwDevice);
                    // A firmware value still at "?" means that reply never came; the row has
                    // already been reported anyway.
                    if (connectedDeviceFirmwareVersion.Equals("?"))
                    {
                        logger.generalLogWriting("Device detected but failed to retrieve ESN or Firmware version for " + item.Key);
                    }

                    onUpdateProgressBar();
                    unsubscribeBGLibEvents();
                    // Cleared so the next device does not inherit this one's values.
                    this.connectedDeviceESN = 0;
                    this.connectedDeviceFirmwareVersion = "?";
                }
            }

            // Runs even when no device answered. It raises detection completed and closes the
            // port.
            bluetoothCommandCompleted(BluetoothCommandType.DetectDevice, null);
        }

        /// <summary>
        /// Reads the mode from two feature bytes at offsets 9 and 10 of the scan response. BitArray
        /// numbers bits from the lowest bit of the first byte, so bit 8 is the lowest bit of
        /// data[10]. For example, data[10] = 0x01 gives beaconing, while 0x00 or 0x02 gives
        /// connectable. The only caller passes data longer than 10 bytes.
        /// </summary>
        private bool isBeaconing(ScanResponseEventArgs deviceValue)
        {
            bool isBeaconing = false; // assume connectable
            byte[] scanResponse = deviceValue.data;
            Console.WriteLine("Device's Scan Response Data: " + ByteArrayToHexString(scanResponse));
            byte[] features = new byte[2];

            // features
            Array.Copy(scanResponse, 9, features, 0, 2);
            BitArray featureBits = new BitArray(features);
            string beaconingBit = featureBits.Get(8).ToString();

            if (!beaconingBit.Equals("False"))
            {
                isBeaconing = true;
            }

            return isBeaconing;
        }
 

        // detectDevice should be called after install CE driver
        public void detectDeviceInitial()
        {
            // Reports devices without connecting. Each ESN from the scan becomes a row of ESN,
            // firmware version, port name and mode, taken from esnFirmwareDictionary.
            scanDevices(BluetoothCommandType.DetectDevice, ScanIntervalInSecondsInitial);
            foreach (KeyValuePair<int, List<string>> item in this.esnFirmwareDictionary)
            {
                System.Windows.Forms.ListViewItem lvwDevice = new System.Windows.Forms.ListViewItem(new string[] {
                        "" + item.Key,
                        item.Value[0],
                        serialPort.PortName,
                        item.Value[1]
                     });
                onDeviceDetected(lvwDevice);
                if (item.Value.Equals("?"))
                {
                    logger.generalLogWriting("Device detected but failed to retrieve ESN or Firmware version for " + item.Key);
                }
                onUpdateProgressBar();
            }
            bluetoothCommandCompleted(BluetoothCommandType.DetectDevice, null);
        }

        public void getDeviceConfiguration(int targetESN)
        {
            // Scans for only 2 s, then connects to targetESN and runs the configuration read
            // queue. The value handler fills the configuration buffers and signals after the power
            // on/off reply, and configurationReadEvent then carries them.
            scanDevices(BluetoothCommandType.ReadConfiguration, 2);
            subscribeBGLibEvents();
            ScanResponseEventArgs target;
            // An ESN missing from the scan ends the operation with an error. This includes a
            // failed port open, which leaves the dictionaries empty after init.
            if (discoveredDevicesDictionary.ContainsKey(targetESN))
            {
                target = discoveredDevicesDictionary[targetESN];
                // The read sends no ESN query: the unit read is the one connected to.
                connectedDeviceESN = (UInt32)targetESN;
            }
            else
            {
                bluetoothCommandCompleted(BluetoothCommandType.ReadConfiguration, "Unable to detect the selected device, please try again");
                return;
            }

            if (target == null)
            {
                bluetoothCommandCompleted(BluetoothCommandType.ReadConfiguration, "Unable to detect the selected device, please try again");
                return;
            }
            bglib.SendCommand(serialPort, bglib.BLECommandGAPConnectDirect(target.sender, target.address_type, 32, 48, 256, 0));

            // Service Discovery should have been initiated once connected. Wait until Discovery Completed. 
            NordicServiceDiscovered.WaitOne(new TimeSpan(0, 0, 5));

            if (txCharateristicConfigHandle > 0 && rxCharateristicHandle > 0)
            {
                this.attrWriteCommandQueue = CommandQueueUtil.getConfigurationCommands(new ConnectionProperties(connectionHandle, txCharateristicConfigHandle, rxCharateristicHandle, dfuCharacteristicHandle));
                CommandQueueUtil.runNextAttrWriteCommand(serialPort, attrWriteCommandQueue);

                // Up to 20 s for the whole read sequence; success is set by the value handler when
                // the final reply arrives.
                DataRetrieved.WaitOne(new TimeSpan(0, 0, 20));
                // Disconnects without calling disconnect(), so the handles and events stay as they
                // are until the next init.
                bglib.SendCommand(serialPort, bglib.BLECommandConnectionDisconnect(connectionHandle));
                if (success)
                {
                    onConfigurationRead();
                }
                else
                {
                    onErrorOcurred(BluetoothCommandType.ReadConfiguration, "Device connected but failed to read configuration, please try again");
                }
                bluetoothCommandCompleted(BluetoothCommandType.ReadConfiguration, null);
                unsubscribeBGLibEvents();
            }
            else
            {
                bluetoothCommandCompleted(BluetoothCommandType.ReadConfiguration, "Failed to communicate through UART service. If the device is in Beaconing mode, tap the magnet and try again.");
            }
        }

        public void programConfiguration(List<UInt32> targetESNs, ConfigurationBytes configuration)
        {
            // Scans once, then programs each requested ESN in order. For each, it connects, waits
            // up to 8 s for discovery, runs the queue built from configuration and waits up to 30
            // s for the last write to be acknowledged. ESNs missing from the scan, or without
            // discovered handles, are skipped with no log and no event.
            scanDevices(BluetoothCommandType.SaveConfiguration, ScanIntervalInSeconds);
            foreach (UInt32 targetESN in targetESNs)
            {

                subscribeBGLibEvents();
                // A fresh event and success flag for each device, so an earlier device's result
                // cannot count for this one.
                DataRetrieved = new AutoResetEvent(false);
                success = false;
                // A value above int.MaxValue wraps to a negative int, which no scanned key can
                // equal because keys are parsed from digit strings.
                int esn = (Int32)targetESN;
                if (discoveredDevicesDictionary.ContainsKey(esn))
                {
                    ScanResponseEventArgs target = discoveredDevicesDictionary[esn];
                    bglib.SendCommand(serialPort, bglib.BLECommandGAPConnectDirect(target.sender, target.address_type, 32, 48, 256, 0));
                    // Wait until Discovery Completed. 
                    NordicServiceDiscovered.WaitOne(new TimeSpan(0, 0, 8));
                    if (txCharateristicConfigHandle > 0 && rxCharateristicHandle > 0)
                    {
                        this.attrWriteCommandQueue = CommandQueueUtil.getProgramConfigurationCommands(new ConnectionProperties(connectionHandle, txCharateristicConfigHandle, rxCharateristicHandle, dfuCharacteristicHandle), configuration);
                        CommandQueueUtil.runNextAttrWriteCommand(serialPort, attrWriteCommandQueue);

                        // success comes from the reply to the final queued write, in the 5-byte
                        // acknowledgement branch of the value handler.
                        DataRetrieved.WaitOne(new TimeSpan(0, 0, 30));
                        disconnect(serialPort);
                        if (success)
                        {
                            logger.generalLogWriting("Successfully Programmed: " + esn + " via Bluetooth");
                            onDeviceProgrammedEvent(esn);
                        }
                        else
                        {
                            logger.generalLogWriting("Unable to Program: " + esn + " via Bluetooth");
                        }

                        unsubscribeBGLibEvents();
                        // Pauses 3 s before connecting to the next device.
                        Thread.Sleep(3000);
                    }
                }
            }
            bluetoothCommandCompleted(BluetoothCommandType.SaveConfiguration, null);
        }

        public void sendMessage(BluetoothCommandType commandType, int targetESN, byte[] msg)
        {
            // Follows the same connect-and-queue path as getDeviceConfiguration, but with a
            // caller-supplied payload and a shorter reply wait. On success, messageSentEvent
            // reports the result chosen in onMessageSentEvent.
            scanDevices(commandType, 2);
            subscribeBGLibEvents();
            ScanResponseEventArgs target;
            if (discoveredDevicesDictionary.ContainsKey(targetESN))
            {
                target = discoveredDevicesDictionary[targetESN];
            }
            else
            {
                bluetoothCommandCompleted(commandType, "Unable to detect the selected device, please try again");
                return;
            }

            if (target == null)
            {
                bluetoothCommandCompleted(commandType, "Unable to detect the selected device, please try again");
                return;
            }
            bglib.SendCommand(serialPort, bglib.BLECommandGAPConnectDirect(target.sender, target.address_type, 32, 48, 256, 0));

            // Service Discovery should have been initiated once connected. Wait until Discovery Completed. 
            NordicServiceDiscovered.WaitOne(new TimeSpan(0, 0, 5));

            if (txCharateristicConfigHandle > 0 && rxCharateristicHandle > 0)
            {
                this.attrWriteCommandQueue = CommandQueueUtil.getSendMessageCommands(new ConnectionProperties(connectionHandle, txCharateristicConfigHandle, rxCharateristicHandle, dfuCharacteristicHandle), msg);
                CommandQueueUtil.runNextAttrWriteCommand(serialPort, attrWriteCommandQueue);

                // Only 5 s for the reply. State and vibration replies set success and signal
                // without sending further writes.
                DataRetrieved.WaitOne(new TimeSpan(0, 0, 5));
                bglib.SendCommand(serialPort, bglib.BLECommandConnectionDisconnect(connectionHandle));
                if (success)
                {
                    onMessageSentEvent(commandType);
                }
                else
                {
                    onErrorOcurred(commandType, "Failed to communicate through UART service. If the device is in Beaconing mode, tap the magnet and try again.");
                }
                bluetoothCommandCompleted(commandType, null);
                unsubscribeBGLibEvents();
            }
            else
            {
                bluetoothCommandCompleted(commandType, "Failed to communicate through UART service. If the device is in Beaconing mode, tap the magnet and try again.");
            }
        }

        public void uploadFirmware()
        {
            // Connects to every scanned device whose address matches the pattern below, writes
            // 0x01 to the DFU characteristic handle, and disconnects after up to 5 s.
            scanDevices(BluetoothCommandType.DetectDevice, ScanIntervalInSeconds);
            foreach (KeyValuePair<int, ScanResponseEventArgs> item in discoveredDevicesDictionary)
            {
                // ByteArrayToHexString gives lower-case pairs separated by spaces, so this matches
                // two adjacent address bytes 0xbb, 0x04 in the order the dongle reports them.
                if (ByteArrayToHexString(item.Value.sender).Contains("bb 04"))
                {
                    subscribeBGLibEvents();
                    bglib.SendCommand(serialPort, bglib.BLECommandGAPConnectDirect(item.Value.sender, item.Value.address_type, 32, 48, 256, 0));

                    // Service Discovery should have been initiated once connected. Wait until Discovery Completed. 
                    NordicServiceDiscovered.WaitOne(new TimeSpan(0, 0, 5));
                    logger.generalLogWriting("Writing Dfu Command on the queue, with handle: " + dfuCharacteristicHandle);
                    this.attrWriteCommandQueue = CommandQueueUtil.getDfuCommand(new ConnectionProperties(connectionHandle, txCharateristicConfigHandle, rxCharateristicHandle, dfuCharacteristicHandle), new byte[] { 0x01 });
                    logger.generalLogWriting("Running Dfu Command from the queue, with handle: " + dfuCharacteristicHandle);
                    // The write is sent directly to the DFU handle rather than through the queue.
                    bglib.SendCommand(serialPort, bglib.BLECommandATTClientAttributeWrite(connectionHandle, dfuCharacteristicHandle, new byte[] { 0x01 }));
                    DataRetrieved.WaitOne(new TimeSpan(0, 0, 5));
                    bglib.SendCommand(serialPort, bglib.BLECommandConnectionDisconnect(connectionHandle));
                    onUpdateProgressBar();
                    unsubscribeBGLibEvents();
                    connectedDeviceESN = 0;
                }
            }
            bluetoothCommandCompleted(BluetoothCommandType.DetectDevice, null);
        }

        /// <summary>
        /// Resets state with init, finds and opens the dongle port, drops any leftover link, sets
        /// scan parameters and starts discovery. It then sleeps one second per scanInterval step
        /// while the scan handler collects devices, and finally stops discovery and detaches the
        /// handlers. If the port is missing or cannot be opened, it reports the error and closes
        /// out the command, and the empty dictionaries leave callers nothing to do.
        /// </summary>
        public void scanDevices(BluetoothCommandType commandType, int scanInterval)
        {
            logger.generalLogWriting("Start Scanning Nearby Bluetooth Peripherals");
            // Handlers are attached before init, which does not reset the subscription flag.
            subscribeBGLibEvents();
            init();
            this.serialPort = BGDongleUtil.getInstance(bglib).getBLEDonglePort();
            if (serialPort == null)
            {
                onScanCanceled();
                bluetoothCommandCompleted(commandType, "Failed to Open Bluegiga BLE Dongle COM Port, please try again");
                return;
            }
            else
            {
                logger.generalLogWriting("Open Bluegiga BLE Dongle COM Port: " + serialPort.PortName);
            }
            try
            {
                serialPort.Open();
            }
            catch (Exception e)
            {
                bluetoothCommandCompleted(commandType, "Failed to Open Bluegiga BLE Dongle COM Port, please try again");
                return;
            }
            discoveredDevicesDictionary.Clear();
            // Drops any connection still open under the last known handle before scanning.
            bglib.SendCommand(serialPort, bglib.BLECommandConnectionDisconnect(connectionHandle));
            bglib.SendCommand(serialPort, bglib.BLECommandGAPSetScanParameters(200, 200, 1));
            bglib.SendCommand(serialPort, bglib.BLECommandGAPDiscover(1));

            // With a 10 s interval this sends 10 progress steps. Each step can take longer than a
            // second, because the raise helpers sleep 100 ms and 500 ms when handlers are
            // attached.
            for (int i = 0; i < scanInterval; i++)
            {
                Thread.Sleep(1000);
                onUpdateProgressBar();
                onUpdateSaveConfigProgressBar(1);
            }

            stopScanning();
            unsubscribeBGLibEvents();
        }

        /// <summary>
        /// Does nothing when no port is open.
        /// </summary>
        public void stopScanning()
        {
            if (this.serialPort != null && this.serialPort.IsOpen)
            {
                logger.generalLogWriting("Stop Scanning Nearby Bluetooth Peripherals");
                this.bglib.SendCommand(serialPort, bglib.BLECommandGAPEndProcedure());
            }
        }

        /// <summary>
        /// Raises scanCanceledEvent on every call, including the normal end of every operation
        /// through bluetoothCommandCompleted. It then disconnects and closes the port only if it is
        /// open.
        /// </summary>
        public void closeDongleComPort()
        {
            onScanCanceled();
            if (this.serialPort != null && this.serialPort.IsOpen)
            {
                bglib.SendCommand(serialPort, bglib.BLECommandConnectionDisconnect(connectionHandle));
                logger.generalLogWriting("Close Bluegiga BLE Dongle COM Port: " + this.serialPort.PortName);
                this.serialPort.Close();
            }
        }

        /// <summary>
        /// Ends the link on the given port, clears all four handles and recreates the wait events,
        /// leaving the port open for the next device.
        /// </summary>
        public void disconnect(System.IO.Ports.SerialPort serialPort)
        {
            logger.generalLogWriting("Disconnecting the device...");
            this.bglib.SendCommand(serialPort, this.bglib.BLECommandConnectionDisconnect(connectionHandle));
            this.txCharateristicHandle = 0;
            this.txCharateristicConfigHandle = 0;
            this.rxCharateristicHandle = 0;
            this.dfuCharacteristicHandle = 0;

            FirmwareVersionRetrieved = new AutoResetEvent(false);
            DataRetrieved = new AutoResetEvent(false);
            NordicServiceDiscovered = new AutoResetEvent(false);
        }

        /// <summary>
        /// Does the same reset as the other overload, but stops scanning first and then closes the
        /// instance's port, which must not be null.
        /// </summary>
        public void disconnect()
        {
            stopScanning();
            logger.generalLogWriting("Disconnecting the device...");
            this.bglib.SendCommand(serialPort, this.bglib.BLECommandConnectionDisconnect(connectionHandle));
            this.txCharateristicHandle = 0;
            this.txCharateristicConfigHandle = 0;
            this.rxCharateristicHandle = 0;
            this.dfuCharacteristicHandle = 0;

            FirmwareVersionRetrieved = new AutoResetEvent(false);
            DataRetrieved = new AutoResetEvent(false);
            NordicServiceDiscovered = new AutoResetEvent(false);
            this.serialPort.Close();
        }


        /// <summary>
        /// Common end of the operations. It reports a non-empty error, raises the completion event
        /// for DetectDevice and SaveConfiguration only, resets the progress bar and closes the
        /// port. Other command types end without a completion event.
        /// </summary>
        private void bluetoothCommandCompleted(BluetoothCommandType type, String errorMessage)
        {
            if (!string.IsNullOrEmpty(errorMessage))
            {
                onErrorOcurred(type, errorMessage);
            }
            switch (type)
            {
                case BluetoothCommandType.DetectDevice:
                    onDeviceDetectionCompleted();
                    break;
                case BluetoothCommandType.SaveConfiguration:
                    onConfigurationSaved();
                    break;
            }
            stopProgressBar();
            closeDongleComPort();
        }

        /// <summary>
        /// Builds the device list in two steps, keyed by radio address. From an advertisement or
        /// beacon, the first match of a digit, a hyphen and more digits, e.g. "0-1234567", becomes
        /// the single key of the address's inner dictionary. A later scan response carrying the
        /// company ID is tied back to that address: its ESN is the part after the hyphen (1234567),
        /// and its last four bytes give the firmware version.
        /// </summary>
        void GAPScanResponseEvent(object sender, Bluegiga.BLE.Events.GAP.ScanResponseEventArgs e)
        {
            // Decoded as ASCII only so the name can be searched.
            string deviceData = Encoding.ASCII.GetString(e.data).Trim();
            // BitConverter gives upper-case hex pairs joined by hyphens; this string is the
            // masterDictionary key in both branches.
            string device = BitConverter.ToString(e.sender);

            // is advertisement or beaconing
            if (e.packet_type == PACKET_TYPE_ADVERTISEMENT || e.packet_type == PACKET_TYPE_BEACONING) //advertisement
            {
                // see if it's one of ours
                if (deviceData.Contains("0-"))
                {
                    Dictionary<string, string> sensorDict = new Dictionary<string, string>();
                    Regex re = new Regex(@"\d\-\d+");
                    deviceData = re.Match(deviceData).Value;
                    sensorDict.Add(deviceData, "?");
                    // The first name seen for an address is kept, and later advertisements do not
                    // replace it.
                    if (!masterDictionary.Keys.Contains(device))
                    {
                        masterDictionary.Add(device, sensorDict);
                    }
                }
            }
            // scan response
            if (e.packet_type == PACKET_TYPE_SCAN_RESPONSE) // scan response
            {
                // is signed sensor
                if (e.data.Length > 10 &&
                    e.data[2] == RenleDexCompanyID[1] && e.data[3] == RenleDexCompanyID[0])
                {
                    Console.WriteLine("Scan Response Data: " + ByteArrayToHexString(e.data));
                    string senderAddress = BitConverter.ToString(e.sender);

                    // check dictionary
                    Dictionary<string, string> sensorDict = new Dictionary<string, string>();
                    // A scan response from an address with no recorded name is ignored, so the
                    // advertisement must be seen first.
                    if (masterDictionary.TryGetValue(senderAddress, out sensorDict))
                    {
                        int esn = Convert.ToInt32(new List<string>(sensorDict.Keys).First().Split('-')[1]);
                        // The first scan response for an ESN records firmware and mode. Later ones
                        // only add the discovery entry if it is missing.
                        if (!deviceNames.Contains(esn))
                        {
                            Dictionary<string, string> innerDictionary = new Dictionary<string, string>();
                            if (masterDictionary.TryGetValue(senderAddress, out innerDictionary))
                            {
                                deviceNames.Add(esn);
                                byte[] firmware = new byte[4];
                                Array.Copy(e.data, e.data.Length - 4, firmware, 0, 4);
                                string firmwareVersion = ParseFirmwareVersion(firmware);
                                Console.WriteLine("ESN: " + esn + ", Firmware: " + firmwareVersion);
                                List<string> firmwareVersionAndDeviceMode = new List<string>();
                                firmwareVersionAndDeviceMode.Add(firmwareVersion);
                                firmwareVersionAndDeviceMode.Add(isBeaconing(e) ? DEVICE_MODE_BEACONING : DEVICE_MODE_CONNECTABLE);

                                esnFirmwareDictionary.Add(esn, firmwareVersionAndDeviceMode);
                                discoveredDevicesDictionary.Add(esn, e);
                            }
                        }
                        else if (!discoveredDevicesDictionary.Keys.Contains(esn))
                        {
                            discoveredDevicesDictionary.Add(esn, e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Logs each status report and waits 2 s inside the handler. When both flag bits 0x01 and
        /// 0x04 are set (0x05 or 0x07 pass, 0x01 does not), it stores the handle and reads primary
        /// service groups over the whole range 0x0001 to 0xffff.
        /// </summary>
        public void ConnectionStatusEvent(object sender, StatusEventArgs e)
        {
            string msg = string.Format("ble_evt_connection_status: connection={0}, flags={1}, address=[ {2}], address_type={3}, conn_interval={4}, timeout={5}, latency={6}, bonding={7}" + Environment.NewLine,
                     e.connection,
                     e.flags,
                     ByteArrayToHexString(e.address),
                     e.address_type,
                     e.conn_interval,
                     e.timeout,
                     e.latency,
                     e.bonding
                    );
            Console.Write(msg);
            logger.generalLogWriting(msg);
            Thread.Sleep(2000);
            if ((e.flags & 0x05) == 0x05)
            {
                logger.generalLogWriting("Connected, Now performing service discovery...");
                this.connectionHandle = e.connection;
                byte[] serviceUUID = new byte[2];
                // Little-endian 0x2800, the GATT primary service declaration type.
                serviceUUID[0] = 0x00;
                serviceUUID[1] = 0x28;
                bglib.SendCommand(serialPort, bglib.BLECommandATTClientReadByGroupType(e.connection, 0x0001, 0xffff, serviceUUID));
            }
        }

        /// <summary>
        /// Starts information discovery only for the service whose UUID matches the RX and TX
        /// pattern with 0x01 in byte 12. The search runs from the fixed handle 0x001b to 0xffff.
        /// </summary>
        public void ATTClientGroupFoundEvent(object sender, GroupFoundEventArgs e)
        {
            // Looking for UART Attributes (Nordic Services)
            if (e.uuid.SequenceEqual(new byte[] { 0x9E, 0xCA, 0xDC, 0x24, 0x0E, 0xE5, 0xA9, 0xE0, 0x93, 0xF3, 0xA3, 0xB5,
                                                  0x01, 0x00, 0x40, 0x6E }))
            {
                this.bglib.SendCommand(serialPort, this.bglib.BLECommandATTClientFindInformation(e.connection, 0x001b, 0xffff));
            }
        }

        /// <summary>
        /// Records the handle of each known UUID as it arrives. Setting NordicServiceDiscovered on
        /// the configuration descriptor lets waiting operations proceed whether or not the DFU
        /// handle has been reported yet.
        /// </summary>
        public void ATTClientFindInformationFoundEvent(object sender, FindInformationFoundEventArgs e)
        {

            if (e.uuid.SequenceEqual(RXCharateristicUUID))
            {
                this.rxCharateristicHandle = e.chrhandle;
                logger.generalLogWriting("RX Characteristic Found, with handle: " + this.rxCharateristicHandle);
            }
            else if (e.uuid.SequenceEqual(TXCharateristicUUID))
            {
                this.txCharateristicHandle = e.chrhandle;
                logger.generalLogWriting("TX Characteristic Found, with handle: " + this.txCharateristicHandle);
            }
            else if (e.uuid.SequenceEqual(TXCharateristicConfigurationUUID) && txCharateristicHandle > 0)
            {
                this.txCharateristicConfigHandle = e.chrhandle;
                logger.generalLogWriting("TX Characteristic Config Found, with handle: " + this.txCharateristicConfigHandle);
                NordicServiceDiscovered.Set(); // Service Discovery Completed. 
            }
			else if (e.uuid.SequenceEqual(DfuCharacteristicUUID))
            {
                this.dfuCharacteristicHandle = e.chrhandle;
                logger.generalLogWriting("Dfu Characteristic Found, with handle: " + this.dfuCharacteristicHandle);
            }
        }

        /// <summary>
        /// Sends the next queued write when a procedure on the TX configuration handle completes;
        /// completions on other handles are only logged.
        /// </summary>
        public void ATTClientProcedureCompletedEvent(object sender, ProcedureCompletedEventArgs e)
        {
            logger.generalLogWriting("Completed Event Triggered: " + Convert.ToString(e.chrhandle));
            if (e.chrhandle == txCharateristicConfigHandle)
            {
                CommandQueueUtil.runNextAttrWriteCommand(serialPort, attrWriteCommandQueue);
            }
        }

        /// <summary>
        /// Sorts each notification by length and by byte 2, the reply type, and copies it into the
        /// matching buffer. Replies that end a step send the next queued write. For multi-packet
        /// replies, the first packet sets a flag so the short follow-ups, matched by length alone,
        /// land at the right offset. The general configuration continuation branches come before
        /// the 0x46, 0x48 and 0x44 checks, and packets that match no branch are ignored.
        /// </summary>
        public void ATTClientAttributeValueEvent(object sender, AttributeValueEventArgs e)
        {
            logger.generalLogWriting("Length: " + e.value.Length + ", Bluetooth attribute output: " + BitConverter.ToString(e.value));
            // ESN reply: bytes 3 to 6 read big-endian, e.g. 00 01 e2 40 gives 123456. Skipped
            // while general configuration is being reassembled.
            if (e.value.Length > 6 && e.value[2] == 0x01 && !this.isDeviceGeneralConfigurationRespond)
            {
                // [blegate] ble_rsp_attclient_attribute_read
                // Read ESN
                this.connectedDeviceESN = Convert.ToUInt32(((UInt32)e.value[3] << 24) + (e.value[4] << 16) + (e.value[5] << 8) + e.value[6]);
                success = true;
                // Releases detectDevice's first wait and moves on to the next query.
                DataRetrieved.Set();
                CommandQueueUtil.runNextAttrWriteCommand(serialPort, attrWriteCommandQueue);
            }
            else if (e.value.Length > 8 && e.value[2] == 0x05 && !this.isDeviceGeneralConfigurationRespond)
            {
                // [blegate] ble_rsp_attclient_attribute_read
                // Read firmware version
                this.connectedDeviceFirmwareVersion = e.value[3] + "." + e.value[4] + "-" + e.value[5] + "." + e.value[6] + "." + e.value[7] + "." + e.value[8];
                FirmwareVersionRetrieved.Set();
                CommandQueueUtil.runNextAttrWriteCommand(serialPort, attrWriteCommandQueue);
            }
            else if (e.value.Length >= 20 && e.value.Length <= deviceGeneralConfiguration.Length && e.value[2] == 0x43 && !this.isDeviceGeneralConfigurationRespond)
            {
                // [blegate] The first 20 bytes of Device General Configuration
                this.isDeviceGeneralConfigurationRespond = true;
                e.value.CopyTo(deviceGeneralConfiguration, 0);
                // The rest configuration will arrive within two notifications, 20 bytes and 1 byte. 
            }
            else if (e.value.Length == 20 && this.isDeviceGeneralConfigurationRespond)
            {
                // [blegate] The 21 - 40 bytes of Device General Configuration
                e.value.CopyTo(deviceGeneralConfiguration, 20);
            }
            else if (e.value.Length == 1 && this.isDeviceGeneralConfigurationRespond)
            {
                // [blegate] The last byte of Device General Configuration
                e.value.CopyTo(deviceGeneralConfiguration, 40);
                this.isDeviceGeneralConfigurationRespond = false;
                // Only this last byte sends the next write, so the next read starts once all 41
                // bytes are in.
                CommandQueueUtil.runNextAttrWriteCommand(serialPort, attrWriteCommandQueue);
            }
            else if (e.value.Length == 20 && e.value[2] == 0x46)
            {
                // [blegate] The First 20 bytes of Motion and Change Of Location Param.
                this.isMotionAndChangeOfLocationParamRespond = true;
                e.value.CopyTo(motionAndChangeOfLocationParam, 0);
                // The rest configuration will arrive within 1 notification with 2 bytes.
            }
            else if (e.value.Length == 2 && this.isMotionAndChangeOfLocationParamRespond)
            {
                // [blegate] The 21 and 22 bytes of Motion and Change of Location Param.
                e.value.CopyTo(motionAndChangeOfLocationParam, 20);
                this.isMotionAndChangeOfLocationParamRespond = false;
                CommandQueueUtil.runNextAttrWriteCommand(serialPort, attrWriteCommandQueue);
            }
            else if (e.value.Length == 20 && e.value[2] == 0x48)
            {
                // [blegate] The first 20 bytes of Accumulation and Count Setup
                this.isAccumulationAndCountSetup = true;
                e.value.CopyTo(accumulationAndCountSetup, 0);
                // The rest configuration will arrive within 1 notification with 2 bytes.
            }
            else if (e.value.Length == 2 && this.isAccumulationAndCountSetup)
            {
                // [blegate] The 21 and 22 bytes of Accumulation and Count Setup 
                e.value.CopyTo(accumulationAndCountSetup, 20);
                this.isAccumulationAndCountSetup = false;
                CommandQueueUtil.runNextAttrWriteCommand(serialPort, attrWriteCommandQueue);

            }
            else if (e.value.Length == 9 && e.value[2] == 0x24)
            {
                // [blegate] Accelerometer Sensitivity
                e.value.CopyTo(accelerometerSensitivity, 0);
                CommandQueueUtil.runNextAttrWriteCommand(serialPort, attrWriteCommandQueue);
            }
            else if (e.value.Length == 6 && e.value[2] == 0xCF && !isStateInformation)
            {
                // [blegate] Speed And Heading Configuration
                e.value.CopyTo(speedAndHeadingConfig, 0);
                CommandQueueUtil.runNextAttrWriteCommand(serialPort, attrWriteCommandQueue);
            }
            else if (e.value.Length == 6 && e.value[2] == 0xCD && !isStateInformation)
            {
                // [blegate] Power On/Off Configuration
                e.value.CopyTo(powerOnOffConfig, 0);
                // Power on/off ends the configuration read: after sending the next write it sets
                // success, which releases getDeviceConfiguration.
                CommandQueueUtil.runNextAttrWriteCommand(serialPort, attrWriteCommandQueue);
                success = true;
                DataRetrieved.Set();
            }
            else if (e.value.Length == 5 && (e.value[2] == 0x42 || e.value[2] == 0x45 || e.value[2] == 0x47 || e.value[2] == 0x23
                                              || e.value[2] == 0xD1 || e.value[2] == 0xCE || e.value[2] == 0xCC))
            {
                // One save progress step for each acknowledged write.
                onUpdateSaveConfigProgressBar(1);
                // Each write is acknowledged with a 5-byte reply. Success is signalled only when
                // no queued writes remain, that is on the reply to the last one.
                if (attrWriteCommandQueue.Count() == 0)
                {
                    success = true;
                    DataRetrieved.Set();
                }
                CommandQueueUtil.runNextAttrWriteCommand(serialPort, attrWriteCommandQueue);
            }
            else if (e.value.Length == 5 && (e.value[2] == 0x2A || e.value[2] == 0x29 || e.value[2] == 0x26 || e.value[2] == 0x27))
            {
                // These 5-byte reply types end the operation at once, without a progress step or
                // another queued write.
                success = true;
                DataRetrieved.Set();
            }
            else if (e.value.Length == 20 && e.value[2] == 0x44)
            {
                // [blegate] The first 20 bytes of State Information
                this.isStateInformation = true;
                e.value.CopyTo(stateInformation, 0);
            }
            else if (e.value.Length == 6 && isStateInformation)
            {
                // [blegate] The last 6 bytes of State Information.
                e.value.CopyTo(stateInformation, 20);
                this.isStateInformation = false;
                success = true;
                DataRetrieved.Set();
            }
            else if (e.value.Length == 8 && e.value[2] == 0x4B)
            {
                success = true;
                e.value.CopyTo(vibrationSensorStatus, 0);
                DataRetrieved.Set();
            }
        }

        /// <summary>
        /// Joins the bytes as decimal numbers separated by dots. Each byte is formatted as hex and
        /// parsed back with HexNumber, which accepts the trailing space, so {0x01, 0x0A, 0xFF}
        /// gives "1.10.255". An empty array gives an empty string.
        /// </summary>
        public string ParseFirmwareVersion(byte[] byteArr)
        {
            string s = "";
            for (int i = 0; i < byteArr.Length; i++)
            {
                if (i != byteArr.Length - 1)
                {
                    s += int.Parse(byteToHexString(byteArr[i]), System.Globalization.NumberStyles.HexNumber) + ".";
                }
                else
                {
                    s += int.Parse(byteToHexString(byteArr[i]), System.Globalization.NumberStyles.HexNumber);
                }
            }
            return s;
        }

        /// <summary>
        /// Two lower-case hex digits followed by a space, e.g. 0x0A gives "0a ".
        /// </summary>
        public string byteToHexString(byte byteUnit)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0:x2} ", byteUnit);
            return sb.ToString();
        }

        /// <summary>
        /// Each byte becomes two lower-case hex digits and a space, including after the last, e.g.
        /// {0xBB, 0x04} gives "bb 04 ". The address match in uploadFirmware depends on this format.
        /// </summary>
        public string ByteArrayToHexString(byte[] ba)
        {
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
            {
                hex.AppendFormat("{0:x2} ", b);
            }
            return hex.ToString();
        }

        /// <summary>
        /// The raise helpers call their event only when a handler is attached, on the calling
        /// thread, and most of them sleep 100 ms first.
        /// </summary>
        private void onDeviceDetectionCompleted()
        {
            if (this.deviceDetectionCompletedEvent != null)
            {
                Thread.Sleep(100);
                this.deviceDetectionCompletedEvent(this);
            }
        }


        private void onDeviceDetected(System.Windows.Forms.ListViewItem item)
        {
            if (this.deviceDetectedEvent != null)
            {
                Thread.Sleep(100);
                this.deviceDetectedEvent(this, new DeviceDetectedEventArgs(item));
            }
        }

        private void onScanCanceled()
        {
            if (this.scanCanceledEvent != null)
            {
                Thread.Sleep(100);
                this.scanCanceledEvent(this, new ScanCanceledEventArgs(true));
            }
        }



        /// <summary>
        /// Each call is one step toward ScanIntervalInSeconds + ProgressBarConstant, e.g. 12. That
        /// total does not depend on the scan length actually used.
        /// </summary>
        private void onUpdateProgressBar()
        {
            if (this.updateProgressBarEvent != null)
            {
                Thread.Sleep(100);
                this.updateProgressBarEvent(this, new ProgressBarUpdatedEventArgs(1, ScanIntervalInSeconds + ProgressBarConstant));
            }
        }

        /// <summary>
        /// Sends 0 of 0 to reset the bar; called from bluetoothCommandCompleted.
        /// </summary>
        private void stopProgressBar()
        {
            if (this.updateProgressBarEvent != null)
            {
                Thread.Sleep(100);
                this.updateProgressBarEvent(this, new ProgressBarUpdatedEventArgs(0, 0));
            }
        }

        private void onConfigurationRead()
        {
            if (this.configurationReadEvent != null)
            {
                Thread.Sleep(100);
                // Passes the configuration buffers and connectedDeviceESN; stateInformation and
                // vibrationSensorStatus are not included.
                this.configurationReadEvent(this, new ConfigurationReadEventArgs(this.deviceGeneralConfiguration, this.motionAndChangeOfLocationParam, this.accumulationAndCountSetup,
                this.accelerometerSensitivity, this.speedAndHeadingConfig, this.powerOnOffConfig, connectedDeviceESN));
            }
        }

        private void onConfigurationSaved()
        {
            if (this.configurationSavedEvent != null)
            {
                Thread.Sleep(100);
                this.configurationSavedEvent.Invoke(this);
            }
        }

        /// <summary>
        /// Raised without the delay the other helpers use.
        /// </summary>
        private void onErrorOcurred(BluetoothCommandType type, String msg)
        {
            if (this.errorOccurredEvent != null)
            {
                errorOccurredEvent.Invoke(this, new BluetoothCommandErrorEventArgs(type, msg));
            }
        }

        /// <summary>
        /// Sleeps 500 ms per step when a handler is attached, which lengthens every scan second and
        /// every acknowledged write.
        /// </summary>
        private void onUpdateSaveConfigProgressBar(int total)
        {
            if (this.updateSaveConfigProgressBarEvent != null)
            {
                Thread.Sleep(500);
                this.updateSaveConfigProgressBarEvent(this, new SaveConfigProgressBarUpdatedEventArgs(1, total));
            }
        }

        private void onDeviceProgrammedEvent(int esn)
        {
            if (this.deviceProgrammedEvent != null)
            {
                Thread.Sleep(100);
                this.deviceProgrammedEvent(this, new DeviceSuccessfullyProgrammedEventEventArgs(esn));
            }
        }

        /// <summary>
        /// Chooses the result by command type: state information for QueryState, vibration status
        /// for QueryVibrationSensitivity, and null for any other type.
        /// </summary>
        private void onMessageSentEvent(BluetoothCommandType commandType)
        {
            if (this.messageSentEvent != null)
            {
                byte[] result = null;
                if (commandType == BluetoothCommandType.QueryState)
                {
                    Console.WriteLine("State Information: " + ByteArrayToHexString(this.stateInformation));
                    result = this.stateInformation;
                }
                else if (commandType == BluetoothCommandType.QueryVibrationSensitivity)
                {
                    result = this.vibrationSensorStatus;
                }
                this.messageSentEvent(this, new MessageSentEventArgs(commandType, result));
            }
        }
    }
}
