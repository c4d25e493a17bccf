/*
 * Updates a BLE device's firmware through a Bluegiga dongle: it maps advertised ESNs to devices,
 * resets the chosen one through its DFU characteristic, reconnects to the advertiser named
 * "OneDFU", and uploads the .dat init packet and .bin image from beside the assembly. The calling
 * thread runs ConnectAndGatherInformationAndReset and blocks on AutoResetEvents with timeouts,
 * while BGLib handlers fed by DataReceivedHandler record handles, advance currentProcess, set
 * isCurrentCommandSuccessful and signal those events. From the init request on, control point
 * replies alone drive the upload: each object goes out in 20-byte writes, is CRC32-checked, then
 * executed or resent. All state is static and shared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using SMARTONEB.Bluetooth.Events.UIEvents;
using System.Windows.Forms;
using System.Collections;
using Bluegiga.BLE.Events.Connection;
using Bluegiga.BLE.Events.System;
using Bluegiga.BLE.Events.GAP;
using Bluegiga.BLE.Events.ATTClient;

namespace SMARTONEB.Bluetooth.Utils
{


    /// <summary>
    /// Every member is static; instances are created only to serve as the sender argument of the
    /// events raised below.
    /// </summary>
    class BGDongleDFUUtil
    {
        private static byte[] TorbevioCompanyID = { 0x02, 0xE3 };
        /// <summary>
        /// Matched against bytes 2 and 3 of a scan response in reverse order, so element 1 is
        /// compared with byte 2 and element 0 with byte 3.
        /// </summary>
        private static byte[] RenleDexCompanyID = { 0x05, 0x76 };
        /// <summary>
        /// These UUIDs are compared with SequenceEqual against the UUIDs reported during
        /// find-information, so the byte order here must match the order in which the events
        /// deliver them.
        /// </summary>
        private static byte[] DfuCharacteristicUUID = { 0x50, 0xEA, 0xDA, 0x30, 0x88, 0x83, 0xB8, 0x9F, 0x60, 0x4F, 0x15, 0xF3, 0x03, 0x00, 0xC9, 0x8E };
        private static byte[] DfuControlCharacteristicUUID = { 0x50, 0xEA, 0xDA, 0x30, 0x88, 0x83, 0xB8, 0x9F, 0x60, 0x4F, 0x15, 0xF3, 0x01, 0x00, 0xC9, 0x8E };
        private static byte[] DfuDataPointCharacteristicUUID = { 0x50, 0xEA, 0xDA, 0x30, 0x88, 0x83, 0xB8, 0x9F, 0x60, 0x4F, 0x15, 0xF3, 0x02, 0x00, 0xC9, 0x8E };
        /// <summary>
        /// Two-byte descriptor UUID, accepted only after the DFU or control point characteristic
        /// handle is known; the handle found is where the two-byte enable values are written.
        /// </summary>
        private static byte[] DFUCharateristicConfigurationUUID = { 0x02, 0x29 };
        /// <summary>
        /// Maps ESN to the scan response it came from, so a connect can reuse its sender address
        /// and address type; Init replaces it with an empty dictionary, unlike the static
        /// dictionaries further down.
        /// </summary>
        private static Dictionary<int, ScanResponseEventArgs> discoveredDevicesDictionary;

        // This will be used to store one time dfu device.
        private static ScanResponseEventArgs smartOneDFUDevice;

        /// <summary>
        /// Recreated by every Init call, which subscribes the event handlers to the new instance.
        /// </summary>
        private static Bluegiga.BGLib bglib;
        /// <summary>
        /// Opened by Init and closed and disposed by closeDongleComPort; a later Init looks the
        /// dongle up again and builds a new port object.
        /// </summary>
        private static SerialPort serialPort;
        private static string currentESN;

        /// <summary>
        /// Values are milliseconds, slept after each 20-byte chunk of an init or firmware object;
        /// calculateDelay picks one from errorCounter.
        /// </summary>
        private enum DELAY
        {
            DelayLow = 85,
            DelayMed = 90,
            DelayHigh = 100
        };

        /// <summary>
        /// States of the update; handlers compare currentProcess with these to decide what a
        /// generic BGLib event means at that moment, since the same procedure-completed or reply
        /// event arrives in several phases.
        /// </summary>
        private enum ProcessType
        {
            IDLE, SCANNING, CONNECTING, CONNECTING_SMARTONEDFU, CONNECTED, CONNECTED_SMARTONEDFU, READ_SERVICES_CHARACTERISTICS, READ_SERVICES_CHARACTERISTICS_SMARTONEDFU, UPLOAD_INIT_PACKET, UPLOAD_FIRMWARE, FIRMWARE_DONE, INFORMATION_GATHERING_SMARTONEDFU, RESTART, DISCONNECTED
        };

        /// <summary>
        /// Written by both the calling thread and the BGLib handlers running on the serial-port
        /// event thread; it selects which branch of the completion and reply handlers runs.
        /// </summary>
        private static ProcessType currentProcess;
        /// <summary>
        /// Set true by a handler just before it signals a wait event; the calling thread reads it
        /// after each WaitOne instead of the WaitOne return value, and the methods that start a
        /// step set it false before sending.
        /// </summary>
        private static bool isCurrentCommandSuccessful;
        /// <summary>
        /// CRC32 of the last init object sent, compared with the CRC carried in the 0x03 reply.
        /// </summary>
        private static uint CRC_INIT_PACKET = 0;
        /// <summary>
        /// CRC32 this side expects for everything up to the end of the firmware object just sent;
        /// calculateCRC fills it and a mismatch resets it to 0.
        /// </summary>
        private static uint CRC_FIRMWARE = 0;
        /// <summary>
        /// maxSizeFirmware, offsetFirmware and crcFirmware start from the firmware 0x06 reply;
        /// offsetFirmware and crcFirmware are then overwritten by each 0x03 reply, and
        /// previousSuccessfullySentOffsetFirmware holds the last offset whose CRC matched, which is
        /// where a resend starts.
        /// </summary>
        private static uint maxSizeFirmware = 0;
        private static uint offsetFirmware = 0;
        private static uint previousSuccessfullySentOffsetFirmware = 0;
        private static uint crcFirmware = 0;
        /// <summary>
        /// Size requested for the new object created after a firmware CRC mismatch.
        /// </summary>
        private static uint maxPageSize = 4096; // I check the Nordic Semiconductor product and it says 4K
        /// <summary>
        /// Counts consecutive firmware CRC mismatches and drives the per-chunk delay; a match
        /// resets it to 0.
        /// </summary>
        private static uint errorCounter = 0;
        private static DELAY currentDelay = DELAY.DelayLow;

        /// <summary>
        /// Each queue holds the writes of one exchange; the first item goes out when the queue is
        /// built and each later item only when the device's reply or a procedure completion for the
        /// previous one arrives.
        /// </summary>
        private static Queue<AttributeWriteParam> dfuResetCommandQueue;
        private static Queue<AttributeWriteParam> dfuInformationGatheringCommandQueue;
        private static Queue<AttributeWriteParam> dfuInformationGatheringFirmwareCommandQueue;
        private static Queue<AttributeWriteParam> initPrepareCommandQueue;
        private static Queue<AttributeWriteParam> firmwarePrepareCommandQueue;
        private static Queue<AttributeWriteParam> initCommandQueue;
        private static Queue<AttributeWriteParam> firmwareCommandQueue;
        /// <summary>
        /// Whole init and firmware files held in memory for the transfer; firmwareStream is sliced
        /// by offset into objects.
        /// </summary>
        private static byte[] initStream;
        private static byte[] firmwareStream;
        private static int PACKET_TYPE_ADVERTISEMENT = 0;
        private static int PACKET_TYPE_SCAN_RESPONSE = 4;

        private static string BluegigaBLEDescription = "Bluegiga Bluetooth Low Energy";
        private static string InitFilePath;
        private static string FirmwareFilePath;
        /// <summary>
        /// Total passed with every progress update; 1 until StartFirmwareProcess sets it to the
        /// image size in whole thousands of bytes.
        /// </summary>
        private static int ProgressBarConstant = 1;
        /// <summary>
        /// When true, closeDongleComPort skips the disconnect dialog; set before the closes made by
        /// CleanUp and by the switch to the bootloader, and cleared once the bootloader connect
        /// request is sent.
        /// </summary>
        private static bool isGeneratedBySoftware = false;

        /// <summary>
        /// Each event is waited on once by ConnectAndGatherInformationAndReset and set by the
        /// handler that sees the matching step finish; Init replaces them all, so a Set after an
        /// Init reaches the new objects.
        /// </summary>
        private static AutoResetEvent ShouldConnectionReset;
        private static AutoResetEvent ShouldConnectionResetSmarOneDFU;
        private static AutoResetEvent ShouldStartReset;
        private static AutoResetEvent ShouldStartDFUInformationGathering;
        private static AutoResetEvent ShouldCompareAndSendInitPacket;
        private static AutoResetEvent ShouldDisconnectAndReconnectToSmartOneDFU;
        private static AutoResetEvent ShouldDiscoverSmartOneDFUServicesAndCharacteristics;

        /// <summary>
        /// Handles found during discovery; Init zeros them and the handlers treat 0 as not found
        /// yet. connectionHandle also goes into every write and into the final disconnect.
        /// </summary>
        private static byte connectionHandle;
        private static UInt16 dfuServiceHandleStart;
        private static UInt16 dfuServiceHandleEnd;
        private static UInt16 dfuCharacteristicHandle;
        private static UInt16 dfuCharacteristicConfigHandle;
        private static UInt16 dfuControlPointCharacteristicHandle;
        private static UInt16 dfuDataPointCharacteristicHandle;
        /// <summary>
        /// The last firmware object written, used by calculateCRC to rebuild the bytes the device
        /// should hold.
        /// </summary>
        private static byte[] previousDataReceived;

        /// <summary>
        /// Service UUID compared with SequenceEqual in ATTClientGroupFoundEvent to find the handle
        /// range searched for characteristics.
        /// </summary>
        private static byte[] DFUServiceUUID = { 0x59, 0xFE };


        /// <summary>
        /// Sender address string (BitConverter hex with dashes) to a one-entry dictionary whose key
        /// is the ESN text found in that address's advertisement; it persists across Init calls.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> masterDictionary = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// ESN to the version string parsed from its scan response; Add throws on a duplicate key,
        /// which the deviceNames check in GAPScanResponseEvent prevents.
        /// </summary>
        private static Dictionary<int, string> esnFirmwareDictionary = new Dictionary<int, string>();
        /// <summary>
        /// ESNs already recorded; static like the two above, so they persist across runs while
        /// discoveredDevicesDictionary does not.
        /// </summary>
        private static List<Int32> deviceNames = new List<Int32>();

        /// <summary>
        /// This class is used to send the command via specific resources.
        /// </summary>
        private class AttributeWriteParam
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

            public void setConnection(byte connection)
            {
                this.connection = connection;
            }

            public void setAtthandle(UInt16 atthandle)
            {
                this.atthandle = atthandle;
            }

            public void setData(byte[] data)
            {
                this.data = data;
            }

            /// <summary>
            /// Sends the next queued write, splitting its data into 20-byte ATT writes, the payload
            /// that fits the 23-byte default ATT MTU after the 3-byte write header. Only one queue
            /// item is sent per call; callers come back here from a reply or completion handler for
            /// the next one. An empty queue sends nothing.
            /// </summary>
            public static void runNextAttrWriteCommand(SerialPort serialPort, Queue<AttributeWriteParam> attrWriteCommandQueue)
            {
                // Init rebuilds the dongle state when the port is not open, which also zeros every
                // handle and replaces the wait events and the discovered-device dictionary.
                if(bglib == null || !serialPort.IsOpen)
                {
                    Init();
                }
               
                if (attrWriteCommandQueue.Count() != 0 && serialPort != null && serialPort.IsOpen)
                {
                    AttributeWriteParam param = attrWriteCommandQueue.Dequeue();
                    byte[] processArray;
                    int len = param.getData().Length;

                    // For 45 bytes the loop runs Math.Ceiling(45 / 20.0) = 3 times: bytes 0–19
                    // (len 45 to 25), 20–39 (len 25 to 5), then the final 5 bytes at offset 40.
                    // Zero-length data runs no iteration, yet the item has been dequeued.
                    for (int i = 0; i < Math.Ceiling(param.getData().Length / 20.0d); i++)
                    {
                        if (len > 20)
                        {
                            processArray = new byte[20];
                            Array.Copy(param.getData(), i * 20, processArray, 0, 20);
                            len -= 20;
                        }
                        else
                        {
                            processArray = new byte[len];
                            Array.Copy(param.getData(), i * 20, processArray, 0, len);
                        }

                        Console.WriteLine("Send Command runNextAttrWriteCommand: " + BitConverter.ToString(processArray) + ", on handle: " + param.getAtthandle());
                        bglib.SendCommand(serialPort, bglib.BLECommandATTClientAttributeWrite(param.getConnection(),
                                param.getAtthandle(), processArray));


                        // A fixed 90 ms gap follows each chunk here, while the CRC variant below
                        // varies the gap with errorCounter.
                        Thread.Sleep(90);
                    }
       
                }
            }

            /// <summary>
            /// Sends the data item at the head of an init or firmware queue, then at once sends the
            /// next item, the 0x03 CRC request, so the CRC reply can be checked against what was
            /// just written. The 0x04 execute stays queued until the CRC matches.
            /// </summary>
            public static void runNextAttrWriteCommandWithCRC(SerialPort serialPort, Queue<AttributeWriteParam> attrWriteCommandQueue, bool isInit)
            {
                if (bglib == null)
                {
                    Init();
                }

                // Adds 4 per object; with 4096-byte firmware objects and a total of size/1000, a
                // 100,000-byte image takes 25 objects adding 100, the total. The init object also
                // adds 4, before that total is set.
                onUpdateProgressBar(4);

                if (attrWriteCommandQueue.Count() != 0 && serialPort != null && serialPort.IsOpen)
                {
                    AttributeWriteParam param = attrWriteCommandQueue.Dequeue();
                    byte[] processArray;
                    int len = param.getData().Length;
                    for (int i = 0; i < Math.Ceiling(param.getData().Length / 20.0d); i++)
                    {
                        if (len > 20)
                        {
                            processArray = new byte[20];
                            Array.Copy(param.getData(), i * 20, processArray, 0, 20);
                            len -= 20;
                        }
                        else
                        {
                            processArray = new byte[len];
                            Array.Copy(param.getData(), i * 20, processArray, 0, len);
                        }

                        Console.WriteLine("Send Command runNextAttrWriteCommandWithCRC: " + BitConverter.ToString(processArray) + ", on handle: " + param.getAtthandle());
                        bglib.SendCommand(serialPort, bglib.BLECommandATTClientAttributeWrite(param.getConnection(),
                                param.getAtthandle(), processArray));

                        // Read per chunk, so errorCounter changes take effect; after one mismatch
                        // a 4096-byte object, 205 chunks, takes about 205 × 90 = 18,450 ms instead
                        // of 205 × 85 = 17,425 ms.
                        currentDelay = calculateDelay();
                        Console.WriteLine("Current Delay: " + currentDelay);
                        Thread.Sleep((int)currentDelay); // after every 20 bytes, pause according to the current error rate.

                    }

                    // The init CRC is computed after the data is written and before the 0x03
                    // request, so it is ready when the reply arrives.
                    if (isInit)
                    {
                        Console.WriteLine("CRC INIT Calculated original: " + CRC_INIT_PACKET + ", with length: " + param.getData().Length);
                        // Only the init object's own bytes are checksummed, as the whole init file
                        // goes as one object.
                        CRC_INIT_PACKET = Crc32.Compute(param.getData());
                        CRC_INIT_PACKET &= 0xFFFFFFFF;
                        Console.WriteLine("CRC INIT Calculated modified: " + CRC_INIT_PACKET + ", with length: " + param.getData().Length);
                        runNextAttrWriteCommand(serialPort, initCommandQueue);
                    }
                    else
                    {
                        // Kept for calculateCRC, which puts the already verified part of the image
                        // in front of it.
                        previousDataReceived = param.getData();
                        runNextAttrWriteCommand(serialPort, firmwareCommandQueue);
                    }
                }
            }

        }


        /// <summary>
        /// Static events; those raised from the BGLib handlers fire on the serial-port event thread
        /// rather than on the caller's thread.
        /// </summary>
        public static event ProgressBarUpdatedEvent updateProgressBarEvent = null;
        public static event StatusTextUpdateEvent statusTextUpdateEvent = null;
        public static event UpdateProgrammerListViewEvent updateProgrammerListViewEvent = null;
        public static event ErrorDialogEvent errorDialogEvent = null;

        private static void onUpdateProgressBar(int increment)
        {
            if (updateProgressBarEvent != null)
            {
                System.Console.WriteLine("Increment is: " + increment + ", total is: " + ProgressBarConstant);
                // The sender is a fresh instance, as the class keeps no instance state.
                updateProgressBarEvent(new BGDongleDFUUtil(), new ProgressBarUpdatedEventArgs(increment, ProgressBarConstant));
            }
        }


        private static void onUpdateStatusText(string text)
        {
            if (statusTextUpdateEvent != null)
            {
                statusTextUpdateEvent(new BGDongleDFUUtil(), new StatusTextUpdateEventArgs(text));
            }
        }

        private static void onErrorDialog(string errorText)
        {
            if (errorDialogEvent != null)
            {
                errorDialogEvent(new BGDongleDFUUtil(), new ErrorDialogEventArgs(errorText));
            }
        }

        private static void onUpdateProgrammerListView(string esn)
        {
            if (updateProgrammerListViewEvent != null)
            {
                System.Console.WriteLine("ESN is: " + esn);
                updateProgrammerListViewEvent(new BGDongleDFUUtil(), new UpdateProgrammerListViewEventArgs(esn));
            }
        }

        /// <summary>
        /// This is the entry method to start the dfu process for specific ESN only.
        /// </summary>
        /// <param name="esn"></param>
        public static void startDFUProcess(string esn)
        {
            // Both files are looked up in the folder of the executing assembly; the .dat is sent
            // as the init object and the .bin as the firmware image.
            InitFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\iris_app_dfu_release.dat";
            FirmwareFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\iris_app_dfu_release.bin";
            // doesExist raises its own error dialog for a missing file, so two missing files give
            // two dialogs and this method returns without other notice.
            bool isFileExistSoftware = doesExist(FirmwareFilePath);
            bool isFileExistInit = doesExist(InitFilePath);
            if(isFileExistSoftware && isFileExistInit)
            {
                currentESN = esn;
                // Init opens the dongle port and hooks the BGLib handlers; scan responses
                // collected below fill discoveredDevicesDictionary.
                Init();
                if (serialPort == null)
                {
                    onErrorDialog("Failed to Open Bluegiga BLE Dongle COM Port, please try again");
                    return;
                }
                onUpdateStatusText("Starting Scan...");
                RunScan();
                // The 5-second scan window is the only time ESNs are collected for this run; a
                // device not advertising then is reported as not broadcasting.
                Thread.Sleep(5000);
                onUpdateStatusText("Stopping Scan...");
                StopScan();
                System.Threading.Thread.Sleep(2000);
                // Runs the whole connect, reset and reconnect sequence on this thread; the upload
                // itself continues afterwards in the event handlers.
                ConnectAndGatherInformationAndReset(currentESN);
            }
        }

        /// <summary>
        /// This method will connect to the device and try to gather all the information from it.
        /// 
        /// 1. Connect to the Smart One Device.
        /// 2. Gather Devise Characteristics and Service Information
        /// 3. Enable Indiciation of dfu service characteristic
        /// 4. Assign a reset packet to the dfu service
        /// 5. Disconnect from the device
        /// 6. Write SmartOneDFU device to the Dictionary
        /// 7. Stop scan
        /// 8. Connect to the SmartONEDFU Device discovered
        /// 9. Gather Devise Characteristics and Service Information
        /// 10. Check the information for the bootloader device.
        /// 11. Send init packet if the bootloader is matched.
        /// </summary>
        /// <param name="deviceName"></param>
        private static void ConnectAndGatherInformationAndReset(string deviceName)
        {
            // CONNECTING is not CONNECTING_SMARTONEDFU, so ConnectionStatusEvent will set
            // ShouldConnectionReset and move to CONNECTED.
            currentProcess = ProcessType.CONNECTING;
            bool found = false;
            // Convert.ToInt32 throws FormatException or OverflowException if deviceName is not a
            // decimal number within int range, so the ESN must be digits only.
            foreach (KeyValuePair<int, ScanResponseEventArgs> item in discoveredDevicesDictionary)
                if (item.Key == Convert.ToInt32(deviceName))
                {
                    found = true;
                    break;
                }

            if (!found)
            {
                onUpdateStatusText(deviceName + " is not broadcasting. Tap the Magnet and try again.");
                // Closing here also raises the disconnect dialog unless isGeneratedBySoftware is
                // already true.
                closeDongleComPort();
                return;
            }

            foreach (KeyValuePair<int, ScanResponseEventArgs> item in discoveredDevicesDictionary)
                if (item.Key == Convert.ToInt32(deviceName))
                {
                    System.Console.WriteLine("Working with device " + item.Key);
                    onUpdateStatusText("Working with device " + item.Key);

                    // Arguments after the address type are, in BGLib order, minimum and maximum
                    // connection interval in 1.25 ms units (8 = 10 ms, 48 = 60 ms), supervision
                    // timeout in 10 ms units (256 = 2.56 s) and slave latency 0.
                    bglib.SendCommand(serialPort, bglib.BLECommandGAPConnectDirect(item.Value.sender, item.Value.address_type, 8, 48, 256, 0)); // use defaults
                    // Waits up to 7 seconds; a timeout returns quietly and the
                    // isCurrentCommandSuccessful check below decides the outcome.
                    ShouldConnectionReset.WaitOne(new TimeSpan(0, 0, 7));

                    // Each failed step shows a dialog naming currentProcess, the state the
                    // handlers last reached, and CleanUp closes the port without the disconnect
                    // dialog.
                    if (!isCurrentCommandSuccessful)
                    {
                        Console.WriteLine("Unable to successfully run command: " + currentProcess);
                        onErrorDialog("Unable to successfully run command: " + currentProcess + ", please try again...");
                        CleanUp();
                        return;
                    }

                    onUpdateStatusText("Gathering device information");
                    // The group-type read ends in a procedure-completed event that, in CONNECTED,
                    // starts the characteristic search; that search's completion sets
                    // ShouldStartReset when a config handle was found.
                    GatherServicesAndCharacteristics();
                    ShouldStartReset.WaitOne(new TimeSpan(0, 0, 5));

                    if (!isCurrentCommandSuccessful)
                    {
                        Console.WriteLine("Unable to successfully run command: " + currentProcess);
                        onErrorDialog("Unable to successfully run command: " + currentProcess + ", please try again...");
                        CleanUp();
                        return;
                    }

                    onUpdateStatusText("Enabling Notifications");
                    // Writes 02 00 to the config descriptor; its completion in RESTART sends the
                    // reset byte and sets ShouldDisconnectAndReconnectToSmartOneDFU.
                    EnableNotificationAndReset();
                    ShouldDisconnectAndReconnectToSmartOneDFU.WaitOne(new TimeSpan(0, 0, 5));

                    if (!isCurrentCommandSuccessful)
                    {
                        Console.WriteLine("Unable to successfully run command: " + currentProcess);
                        onErrorDialog("Unable to successfully run command: " + currentProcess + ", please try again...");
                        CleanUp();
                        return;
                    }

                    // Set before closing so this disconnect shows no dialog.
                    isGeneratedBySoftware = true;
                    closeDongleComPort();
                    Thread.Sleep(500);
                    // A second Init builds a new BGLib instance, port object, wait events and
                    // empty device dictionary, and zeros all handles, so discovery on the
                    // bootloader starts from nothing.
                    Init();
                    Thread.Sleep(1000);
                    RunScan();
                    // GAPScanResponseEvent sets this event when an advertiser's last seven data
                    // bytes contain "OneDFU", storing that response in smartOneDFUDevice.
                    ShouldDiscoverSmartOneDFUServicesAndCharacteristics.WaitOne(new TimeSpan(0, 0, 5));
                    StopScan();

                    if (!isCurrentCommandSuccessful)
                    {
                        Console.WriteLine("Unable to successfully run command: " + currentProcess);
                        onErrorDialog("Unable to successfully run command: " + currentProcess + ", please try again...");
                        CleanUp();
                        return;
                    }

                    Thread.Sleep(1000);
                    onUpdateStatusText("Found SmartOneDFU");
                    currentProcess = ProcessType.CONNECTING_SMARTONEDFU;
                    isCurrentCommandSuccessful = false;
                    // Reopened if a close happened since Init, as the connect below needs an open
                    // port.
                    if (!serialPort.IsOpen)
                    {
                        serialPort.Open();
                    }

                    // Uses the stored bootloader scan response for address and type, with the same
                    // connection parameters as the first connect.
                    bglib.SendCommand(serialPort, bglib.BLECommandGAPConnectDirect(smartOneDFUDevice.sender, smartOneDFUDevice.address_type, 8, 48, 256, 0));
                    // From here on a disconnect raises the dialog from closeDongleComPort.
                    isGeneratedBySoftware = false;
                    // ConnectionStatusEvent sees CONNECTING_SMARTONEDFU, sets this event and moves
                    // to CONNECTED_SMARTONEDFU.
                    ShouldConnectionResetSmarOneDFU.WaitOne(new TimeSpan(0, 0, 7));

                    if (!isCurrentCommandSuccessful)
                    {
                        Console.WriteLine("Unable to successfully run command: " + currentProcess);
                        onErrorDialog("Unable to successfully run command: " + currentProcess + ", please try again...");
                        CleanUp();
                        return;
                    }

                    Thread.Sleep(1000);
                    // In CONNECTED_SMARTONEDFU the read completion starts the characteristic
                    // search, and its completion sets ShouldStartDFUInformationGathering once a
                    // config handle is known.
                    GatherServicesAndCharacteristics();
                    ShouldStartDFUInformationGathering.WaitOne(new TimeSpan(0, 0, 10));

                    if (!isCurrentCommandSuccessful)
                    {
                        Console.WriteLine("Unable to successfully run command: " + currentProcess);
                        onErrorDialog("Unable to successfully run command: " + currentProcess + ", please try again...");
                        CleanUp();
                        return;
                    }

                    // Writes 01 00 to the config descriptor; its completion in
                    // INFORMATION_GATHERING_SMARTONEDFU sends the 06 01 request and moves to
                    // UPLOAD_INIT_PACKET.
                    GatherFirmwareInformationForInitFromSmartOneDfu();
                    // After this wait the method returns; the rest of the update runs in
                    // ATTClientAttributeValueEvent as control point replies arrive.
                    ShouldCompareAndSendInitPacket.WaitOne(new TimeSpan(0, 0, 5));
                    if (!isCurrentCommandSuccessful)
                    {
                        Console.WriteLine("Unable to successfully run command: " + currentProcess);
                        onErrorDialog("Unable to successfully run command: " + currentProcess + ", please try again...");
                        CleanUp();
                        return;
                    }
                }
        }

        /// <summary>
        /// Called for a successful 0x06 reply in UPLOAD_INIT_PACKET; reads the init file and starts
        /// the init object by queueing the prepare writes. The size, offset and CRC parsed from the
        /// reply are only logged: the whole init file always goes as one new object.
        /// </summary>
        private static void PrepareInitPacket(AttributeValueEventArgs e)
        {
            UInt32 intSizeValue = 0;
            UInt32 intOffsetValue = 0;
            UInt32 intCRCValue = 0;

            // A reply shorter than 15 bytes lacks the three 4-byte fields at offsets 3, 7 and 11,
            // so it is ignored.
            if (e.value.Length < 15)
            {
                return;
            }

            // Set Size value
            byte[] size = new byte[4];
            // BitConverter reads in host byte order; on a little-endian host bytes 00 10 00 00 at
            // offsets 3 to 6 give 4096.
            Array.Copy(e.value, 3, size, 0, 4);
            intSizeValue = BitConverter.ToUInt32(size, 0);
            Console.WriteLine("Max Size Value: " + BitConverter.ToString(size) + ", with Int value: " + intSizeValue);

            // Set Offset value
            byte[] offset = new byte[4];
            Array.Copy(e.value, 7, offset, 0, 4);
            intOffsetValue = BitConverter.ToUInt32(offset, 0);
            Console.WriteLine("Offset Value: " + BitConverter.ToString(offset) + ", with Int value: " + intOffsetValue);

            // Set CRC value
            byte[] crc = new byte[4];
            Array.Copy(e.value, 11, crc, 0, 4);
            intCRCValue = BitConverter.ToUInt32(crc, 0);
            Console.WriteLine("CRC Value: " + BitConverter.ToString(crc) + ", with Int value: " + intCRCValue);

            Stream initReadFile = getStreamFromPath(InitFilePath);
            Console.WriteLine("Current Path: " + InitFilePath);
            if (initReadFile == null)
            {
                onErrorDialog("Init File object is null. Unable to read the file, make sure that your iris_app_dfu_release.dat file is at " + InitFilePath);
                return;
            }

            // The stream is disposed here, as getStreamFromPath hands ownership to the caller.
            initStream = ReadFully(initReadFile);
            initReadFile.Dispose();

            Console.WriteLine("Init Byte Stream Length: " + initStream.Length);

            Console.WriteLine("Sending " + (initStream.Length - intOffsetValue) + " bytes of init packet...");
            // Sends the receipt-notification setting now; the create request stays queued until
            // the 0x02 reply.
            writeInitPrepareCommand();
        }

        /// <summary>
        /// Called for a successful 0x06 reply in UPLOAD_FIRMWARE: takes the maximum object size,
        /// the offset the device already holds and its CRC, loads the image, and starts an object
        /// with a create request. The create reply then picks the slice to send.
        /// </summary>
        private static void StartFirmwareProcess(AttributeValueEventArgs e)
        {
            if (e.value.Length < 15)
            {
                return;
            }

            // Set Size value
            byte[] size = new byte[4];
            Array.Copy(e.value, 3, size, 0, 4);
            maxSizeFirmware = BitConverter.ToUInt32(size, 0);
            Console.WriteLine("Max Size Value: " + BitConverter.ToString(size) + ", with Int value: " + maxSizeFirmware);

            // Set Offset value
            byte[] offset = new byte[4];
            Array.Copy(e.value, 7, offset, 0, 4);
            offsetFirmware = BitConverter.ToUInt32(offset, 0);
            Console.WriteLine("Offset Value: " + BitConverter.ToString(offset) + ", with Int value: " + offsetFirmware);

            // Set CRC value
            byte[] crc = new byte[4];
            Array.Copy(e.value, 11, crc, 0, 4);
            crcFirmware = BitConverter.ToUInt32(crc, 0);
            Console.WriteLine("CRC Value: " + BitConverter.ToString(crc) + ", with Int value: " + crcFirmware);

            Stream firmwareReadFile = getStreamFromPath(FirmwareFilePath);
            if (firmwareReadFile == null)
            {
                onErrorDialog("Init File object is null. Unable to read the file, make sure that your iris_app_dfu_release.bin file is at " + FirmwareFilePath);
                return;
            }

            firmwareStream = ReadFully(firmwareReadFile);
            firmwareReadFile.Dispose();

            // An offset past the file end cannot be a position in this image, so the update stops
            // with a dialog.
            if (offsetFirmware > firmwareStream.Length)
            {
                onErrorDialog("The device reported an offset of " + offsetFirmware + " bytes, which is beyond the size of " + FirmwareFilePath);
                return;
            }

            // The transfer resumes at the start of the object the device was receiving, as creating
            // an object drops what the device holds of an object not executed.
            offsetFirmware -= offsetFirmware % maxSizeFirmware;
            // With a maximum size of 4096 and a reported offset of 10000, the line above leaves
            // 10000 − 1808 = 8192, which also becomes the resend point. A maximum size of 0 makes
            // the modulo throw DivideByZeroException.
            previousSuccessfullySentOffsetFirmware = offsetFirmware;

            // Total for the progress bar in whole thousands of bytes: a 250,500-byte image gives
            // 250, matching the KB figures in the status text.
            ProgressBarConstant = firmwareStream.Length / 1000;
            // Asks for a full-size object; the create reply handler then sends the slice that
            // starts at offsetFirmware.
            writeMaxObjectSize((int)maxSizeFirmware);
        }

        /// <summary>
        /// Sends 06 02 on the control point; unlike the init request no descriptor write comes
        /// first, as notifications were already enabled on this connection.
        /// </summary>
        private static void GatherFirmwareInformationFromSmartOneDfu()
        {
            dfuInformationGatheringFirmwareCommandQueue = getDfuInformationForFirmwarePacketCommand(connectionHandle, dfuCharacteristicConfigHandle, dfuControlPointCharacteristicHandle);
            Console.WriteLine("Running DFU Information Command for Firmware...");
            AttributeWriteParam.runNextAttrWriteCommand(serialPort, dfuInformationGatheringFirmwareCommandQueue);
        }


        /*
         * Events Related to the Bluetooth
         */
        protected static void Init()
        {
            // Resets the dongle session: new BGLib parser, fresh device map, opened port, new wait
            // events and zeroed handles, then subscribes every handler. Called at start, when
            // switching to the bootloader, and by runNextAttrWriteCommand when the port is not
            // open.
            bglib = new Bluegiga.BGLib();
            discoveredDevicesDictionary = new Dictionary<int, ScanResponseEventArgs>();
            // Null when no dongle is found. startDFUProcess then stops before sending; the later
            // calls in a run do not check it.
            serialPort = getBLEDonglePort();
            // Opening the port is what lets DataReceivedHandler feed bytes to the new parser.
            if (serialPort != null && !serialPort.IsOpen)
            {
                serialPort.Open();
            }

            currentProcess = ProcessType.IDLE;
            isCurrentCommandSuccessful = false;
            // New unsignaled events, so a Set left over from an earlier step cannot release a
            // later wait.
            ShouldConnectionReset = new AutoResetEvent(false);
            ShouldConnectionResetSmarOneDFU = new AutoResetEvent(false);
            ShouldStartReset = new AutoResetEvent(false);
            ShouldStartDFUInformationGathering = new AutoResetEvent(false);
            ShouldCompareAndSendInitPacket = new AutoResetEvent(false);
            ShouldDisconnectAndReconnectToSmartOneDFU = new AutoResetEvent(false);
            ShouldDiscoverSmartOneDFUServicesAndCharacteristics = new AutoResetEvent(false);

            // Zero means not discovered; the handlers test for values above 0.
            connectionHandle = 0x00;
            dfuServiceHandleStart = 0x00;
            dfuServiceHandleEnd = 0x00;
            dfuCharacteristicHandle = 0x00;
            dfuCharacteristicConfigHandle = 0x00;
            dfuControlPointCharacteristicHandle = 0x00;
            dfuDataPointCharacteristicHandle = 0x00;

            // Handlers are added on each Init; CleanUp removes them from the current instance.
            bglib.BLEEventSystemBoot += new Bluegiga.BLE.Events.System.BootEventHandler(SystemBootEvent);
            bglib.BLEEventGAPScanResponse += new Bluegiga.BLE.Events.GAP.ScanResponseEventHandler(GAPScanResponseEvent);
            bglib.BLEEventConnectionStatus += new Bluegiga.BLE.Events.Connection.StatusEventHandler(ConnectionStatusEvent);
            bglib.BLEEventConnectionDisconnected += new Bluegiga.BLE.Events.Connection.DisconnectedEventHandler(DisconnectionEvent);
            bglib.BLEEventATTClientGroupFound += new Bluegiga.BLE.Events.ATTClient.GroupFoundEventHandler(ATTClientGroupFoundEvent);
            bglib.BLEEventATTClientProcedureCompleted += new Bluegiga.BLE.Events.ATTClient.ProcedureCompletedEventHandler(ATTClientProcedureCompletedEvent);
            bglib.BLEEventATTClientFindInformationFound += new Bluegiga.BLE.Events.ATTClient.FindInformationFoundEventHandler(ATTClientFindInformationFoundEvent);
            bglib.BLEEventATTClientAttributeValue += new Bluegiga.BLE.Events.ATTClient.AttributeValueEventHandler(ATTClientAttributeValueEvent);
        }


        /// <summary>
        /// Ends a run: unhooks the handlers from the current BGLib instance and the port, then
        /// closes the port with the disconnect dialog suppressed.
        /// </summary>
        private static void CleanUp()
        {
            Console.WriteLine("Cleaning Up...");
            // Removing a freshly built delegate works because delegate equality compares target
            // and method, so the handlers added in Init are found.
            bglib.BLEEventSystemBoot -= new Bluegiga.BLE.Events.System.BootEventHandler(SystemBootEvent);
            bglib.BLEEventGAPScanResponse -= new Bluegiga.BLE.Events.GAP.ScanResponseEventHandler(GAPScanResponseEvent);
            bglib.BLEEventConnectionStatus -= new Bluegiga.BLE.Events.Connection.StatusEventHandler(ConnectionStatusEvent);
            bglib.BLEEventConnectionDisconnected -= new Bluegiga.BLE.Events.Connection.DisconnectedEventHandler(DisconnectionEvent);
            bglib.BLEEventATTClientGroupFound -= new Bluegiga.BLE.Events.ATTClient.GroupFoundEventHandler(ATTClientGroupFoundEvent);
            bglib.BLEEventATTClientProcedureCompleted -= new Bluegiga.BLE.Events.ATTClient.ProcedureCompletedEventHandler(ATTClientProcedureCompletedEvent);
            bglib.BLEEventATTClientFindInformationFound -= new Bluegiga.BLE.Events.ATTClient.FindInformationFoundEventHandler(ATTClientFindInformationFoundEvent);
            bglib.BLEEventATTClientAttributeValue -= new Bluegiga.BLE.Events.ATTClient.AttributeValueEventHandler(ATTClientAttributeValueEvent);
            // Detaches the handler added in getBLEDonglePort, so no more bytes reach the parser
            // from this port.
            serialPort.DataReceived -= new SerialDataReceivedEventHandler(DataReceivedHandler);
            // Set so the close below shows no dialog.
            isGeneratedBySoftware = true;
            closeDongleComPort();
        }

        /// <summary>
        /// Sends a disconnect for the current connectionHandle before closing so the link to the
        /// device ends too, then closes and disposes the port; the dialog is raised whenever
        /// isGeneratedBySoftware is false, even if the port was already closed.
        /// </summary>
        private static void closeDongleComPort()
        {
            if (serialPort != null && serialPort.IsOpen)
            {
                bglib.SendCommand(serialPort, bglib.BLECommandConnectionDisconnect(connectionHandle));
                Console.WriteLine("Disconnect command sent...");
                serialPort.Close();
                serialPort.Dispose();
                Console.WriteLine("Serial port is closed...");
            }

            if (!isGeneratedBySoftware)
            {
                onErrorDialog("Device disconnected. Close the Programmer window and wait 5 minutes before trying again.");
            }
        }

        /// <summary>
        /// Starts discovery; packets then arrive through GAPScanResponseEvent until StopScan ends
        /// the procedure.
        /// </summary>
        private static void RunScan()
        {
            currentProcess = ProcessType.SCANNING;
            Console.WriteLine("Starting Scan...");
            // Interval and window are in 0.625 ms units, 200 giving 125 ms each, so the dongle
            // listens continuously; the last argument 1 selects active scanning, which requests
            // the scan responses GAPScanResponseEvent matches by packet type 4.
            bglib.SendCommand(serialPort, bglib.BLECommandGAPSetScanParameters(200, 200, 1)); // these two defaults are incorrect or too high, and discover was failing to find services/characteristics
            // Mode 1 is BGLib's generic discovery mode.
            bglib.SendCommand(serialPort, bglib.BLECommandGAPDiscover(1)); // GAP is codependent with Connection, other communication is documented as ATTClient
        }

        /// <summary>
        /// Only ends the procedure when currentProcess is still SCANNING; if the state has moved
        /// on, no end command is sent.
        /// </summary>
        private static void StopScan()
        {
            if (currentProcess == ProcessType.SCANNING)
            {
                Console.WriteLine("Stopping Scan...");
                bglib.SendCommand(serialPort, bglib.BLECommandGAPEndProcedure());
                currentProcess = ProcessType.IDLE;
            }
            else
            {
                Console.WriteLine("There is no active scan happening...");
            }
        }

        private static void GatherServicesAndCharacteristics()
        {
            isCurrentCommandSuccessful = false;
            // Reads by group type over every handle, 1 to 0xFFFF, for the primary-service type
            // 0x2800 in little-endian order; each service arrives through ATTClientGroupFoundEvent
            // and the end through ATTClientProcedureCompletedEvent.
            bglib.SendCommand(serialPort, bglib.BLECommandATTClientReadByGroupType(connectionHandle, 1, 0xFFFF, new byte[] { 0x00, 0x28 }));
        }

        /// <summary>
        /// Builds a fresh two-item queue with the current handles and sends only the first item,
        /// the config descriptor write.
        /// </summary>
        private static void GatherFirmwareInformationForInitFromSmartOneDfu()
        {
            isCurrentCommandSuccessful = false;
            dfuInformationGatheringCommandQueue = getDfuInformationForInitPacketCommand(connectionHandle, dfuCharacteristicConfigHandle, dfuControlPointCharacteristicHandle);
            Console.WriteLine("Running DFU Information Command...");
            AttributeWriteParam.runNextAttrWriteCommand(serialPort, dfuInformationGatheringCommandQueue);
        }

        /// <summary>
        /// Queue of two writes: 02 00 to the config descriptor, sent now, and 01 to the DFU
        /// characteristic, sent by the RESTART branch of ATTClientProcedureCompletedEvent when the
        /// first completes.
        /// </summary>
        private static void EnableNotificationAndReset()
        {
            isCurrentCommandSuccessful = false;
            dfuResetCommandQueue = getDfuResetCommand(connectionHandle, dfuCharacteristicConfigHandle, dfuCharacteristicHandle);
            Console.WriteLine("Running DFU Reset Command...");
            AttributeWriteParam.runNextAttrWriteCommand(serialPort, dfuResetCommandQueue);
        }

        /// <summary>
        /// This will handle the response seiral data command and read it.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void DataReceivedHandler(object sender, SerialDataReceivedEventArgs e)
        {
            // Initialization
            SerialPort sp = (SerialPort)sender;
            // Runs on the thread SerialPort uses for DataReceived, so every BGLib event handler in
            // this class runs there too and shares the static fields with the waiting caller.
            try
            {
                byte[] indata = new byte[sp.BytesToRead];
                sp.Read(indata, 0, indata.Length);
                for (int i = 0; i < indata.Length; i++)
                {
                    // BGLib assembles packets one byte at a time and raises the matching event
                    // when a packet is complete, so a packet split across reads is still parsed.
                    bglib.Parse(indata[i]);
                }
            }
            catch (System.InvalidOperationException)
            {
                // Reading from a port that closed in between throws InvalidOperationException; it
                // is logged and the bytes are dropped.
                GeneralLogWrite.getInstance().generalLogWriting("The specified port " + sp.PortName + " is not open");
            }
        }

        private static void SystemBootEvent(object sender, BootEventArgs e)
        {
            Console.Write(string.Format("ble_evt_system_boot:" + Environment.NewLine + "\tmajor={0}, minor={1}, patch={2}, build={3}, ll_version={4}, protocol_version={5}, hw={6}" + Environment.NewLine,
                 e.major, e.minor, e.patch, e.build, e.ll_version, e.protocol_version, e.hw));
        }


        /// <summary>
        /// Builds the ESN map from two packets per device: the advertisement carries text matching
        /// digit-dash-digits, stored per sender address, and the scan response from the same
        /// address with the expected company ID links that ESN to the response used for connecting.
        /// Other packets whose last seven bytes contain "OneDFU" are taken as the bootloader.
        /// </summary>
        private static void GAPScanResponseEvent(object sender, ScanResponseEventArgs e)
        {
            string deviceData = Encoding.ASCII.GetString(e.data).Trim();
            String device = BitConverter.ToString(e.sender);
            // This valid only for Server Device
            if (e.data.Length > 10)
            {
                // This valid only for smartonedfu
                byte[] dfuNameBytes = new byte[7];
                // The final seven bytes are read as ASCII to look for the bootloader name; packets
                // of 10 bytes or fewer are ignored entirely.
                Array.Copy(e.data, e.data.Length - 7, dfuNameBytes, 0, 7);
                string deviceNameOfDFU = Encoding.ASCII.GetString(dfuNameBytes);


                // Advertisements: the data must contain "0-", and the first digit-dash-digits
                // match becomes the ESN key.
                if (e.packet_type == PACKET_TYPE_ADVERTISEMENT)
                {
                    if (deviceData.Contains("0-"))
                    {
                        Console.WriteLine(Encoding.ASCII.GetString(e.sender));

                        Dictionary<string, string> dataTemp = new Dictionary<string, string>();
                        Regex regularExpression = new Regex(@"\d\-\d+"); // This removes the MAC Address that looks like this: [{f40fc10000f
                        deviceData = regularExpression.Match(deviceData).Value;
                        dataTemp.Add(deviceData, "?");

                        // The first advertisement per address wins; later ones for the same
                        // address are dropped.
                        if (!masterDictionary.Keys.Contains(device))
                        {
                            masterDictionary.Add(device, dataTemp);
                        }
                    }
                }

                if (e.packet_type == PACKET_TYPE_SCAN_RESPONSE)
                {
                    // Scan responses carry no ESN, so it comes from masterDictionary via the
                    // sender address; a response whose address has no stored advertisement is
                    // ignored.
                    if (e.data.Length > 10 && e.data[2] == RenleDexCompanyID[1] && e.data[3] == RenleDexCompanyID[0])
                    {
                        string senderAddress = BitConverter.ToString(e.sender);
                        Dictionary<string, string> intermidiateDictionary = new Dictionary<string, string>();
                        if (masterDictionary.TryGetValue(senderAddress, out intermidiateDictionary) == true)
                        {
                            // The stored key text after the dash is the ESN: for "0-1234567" Split
                            // gives "1234567" and ESN 1234567.
                            int esn = Convert.ToInt32(new List<String>(intermidiateDictionary.Keys).First().Split('-')[1]);
                            // The first response for an ESN also records its firmware version;
                            // later ones only refill discoveredDevicesDictionary, which Init
                            // empties while deviceNames persists.
                            if (!deviceNames.Contains(esn))
                            {
                                Dictionary<string, string> innerDictionary = new Dictionary<string, string>();
                                if (masterDictionary.TryGetValue(senderAddress, out innerDictionary) == true)
                                {
                                    deviceNames.Add(esn);

                                    // Now we also read it's firmware version
                                    byte[] firmwareData = new byte[4];
                                    Array.Copy(e.data, e.data.Length - 4, firmwareData, 0, 4);
                                    string firmwareDataString = ParseFirmwareVersion(firmwareData);
                                    System.Console.WriteLine("ESN: " + esn + ", Firmware: " + firmwareDataString);


                                    esnFirmwareDictionary.Add(esn, firmwareDataString);
                                    discoveredDevicesDictionary.Add(esn, e); // I will use this dictionary to connect to device where I will need it, to switch to the bootloader mode.
                                    return;
                                }
                            }
                            else if (!discoveredDevicesDictionary.Keys.Contains(esn))
                            {
                                discoveredDevicesDictionary.Add(esn, e);
                            }
                        }
                    }
                }

                else if (deviceNameOfDFU.Contains("OneDFU"))
                {
                    // This branch pairs with the packet-type test above, so any packet other than
                    // a scan response, advertisements included, can be taken as the bootloader.
                    // The newest matching packet replaces smartOneDFUDevice and each one sets the
                    // wait event.
                    smartOneDFUDevice = e;
                    System.Console.WriteLine(deviceNameOfDFU + " is added in the Dictionary...");
                    isCurrentCommandSuccessful = true;
                    ShouldDiscoverSmartOneDFUServicesAndCharacteristics.Set();
                }
            }
        }

        /// <summary>
        /// Any disconnect, from the peer or local, closes the port; the dialog then depends on
        /// isGeneratedBySoftware.
        /// </summary>
        private static void DisconnectionEvent(object sender, DisconnectedEventArgs e)
        {
            Console.Write("Disconnection happened.");
            closeDongleComPort();
        }

        /// <summary>
        /// Records the connection handle and releases the connect wait once the connection is up.
        /// </summary>
        private static void ConnectionStatusEvent(object sender, StatusEventArgs e)
        {
            Console.Write(string.Format("ble_evt_connection_status: connection={0}, flags={1}, address=[ {2}], address_type={3}, conn_interval={4}, timeout={5}, latency={6}, bonding={7}" + Environment.NewLine,
             e.connection, e.flags, ByteArrayToHexString(e.address), e.address_type, e.conn_interval, e.timeout, e.latency, e.bonding));

            // Requires both the connected bit (1) and the completed bit (4) of the BGLib status
            // flags; status events lacking either bit are ignored.
            if ((e.flags & 5) == 0x05)
            {
                Console.WriteLine("Connected, Now performing service discovery, with connection interval: " + e.conn_interval);
                connectionHandle = e.connection;
                Console.WriteLine("Connection Handle Acquired: " + connectionHandle);
                isCurrentCommandSuccessful = true;

                // Which wait to release is chosen from the state set before the connect:
                // CONNECTING_SMARTONEDFU means the bootloader connect, anything else the first
                // connect.
                if (currentProcess == ProcessType.CONNECTING_SMARTONEDFU)
                {
                    ShouldConnectionResetSmarOneDFU.Set();
                    currentProcess = ProcessType.CONNECTED_SMARTONEDFU;
                }
                else
                {
                    ShouldConnectionReset.Set();
                    currentProcess = ProcessType.CONNECTED;
                }
            }
        }

        private static void ATTClientGroupFoundEvent(object sender, GroupFoundEventArgs e)
        {
            Console.WriteLine("Service Found: " + BitConverter.ToString(e.uuid));
            // Only the service with this UUID is kept; its start and end handles bound the
            // find-information search. If several match, the last reported wins.
            if (e.uuid.SequenceEqual(DFUServiceUUID))
            {
                dfuServiceHandleStart = e.start;
                dfuServiceHandleEnd = e.end;
            }

        }

        /// <summary>
        /// Routes each ATT procedure completion by currentProcess: after service discovery it
        /// starts the characteristic search, after that search it signals the waiting thread if a
        /// config handle was found, and in RESTART and INFORMATION_GATHERING_SMARTONEDFU it takes
        /// the completion of the config descriptor write as the cue to send the next queued write.
        /// </summary>
        private static void ATTClientProcedureCompletedEvent(object sender, ProcedureCompletedEventArgs e)
        {

            if (currentProcess == ProcessType.CONNECTED)
            {
                // Without the DFU service the end handle stays 0, no search starts and
                // ShouldStartReset is never set, so the caller's wait times out.
                if (dfuServiceHandleEnd > 0)
                {
                    Console.WriteLine("Searching DFU Characteristics...");
                    bglib.SendCommand(serialPort, bglib.BLECommandATTClientFindInformation(e.connection, dfuServiceHandleStart, dfuServiceHandleEnd));
                    currentProcess = ProcessType.READ_SERVICES_CHARACTERISTICS;
                }
            }
            else if (currentProcess == ProcessType.CONNECTED_SMARTONEDFU)
            {
                // The first completion in this state is the end of the service read started by
                // GatherServicesAndCharacteristics.
                Console.WriteLine("Searching DFU Characteristics SmartOneDfu...");
                bglib.SendCommand(serialPort, bglib.BLECommandATTClientFindInformation(e.connection, dfuServiceHandleStart, dfuServiceHandleEnd));
                currentProcess = ProcessType.READ_SERVICES_CHARACTERISTICS_SMARTONEDFU;

            }
            else if (currentProcess == ProcessType.READ_SERVICES_CHARACTERISTICS_SMARTONEDFU)
            {
                // A search that found no config descriptor leaves the state here, and the caller's
                // wait for ShouldStartDFUInformationGathering times out.
                if (dfuCharacteristicConfigHandle > 0)
                {
                    Console.WriteLine("Got Configuration handler for DFU Service SmartOneDfu...");
                    isCurrentCommandSuccessful = true;
                    currentProcess = ProcessType.INFORMATION_GATHERING_SMARTONEDFU;
                    ShouldStartDFUInformationGathering.Set();
                }
            }

            else if (currentProcess == ProcessType.READ_SERVICES_CHARACTERISTICS)
            {
                if (dfuCharacteristicConfigHandle > 0)
                {
                    Console.WriteLine("Got Configuration handler for DFU Service...");
                    isCurrentCommandSuccessful = true;
                    currentProcess = ProcessType.RESTART;
                    ShouldStartReset.Set();
                }
            }

            else if (currentProcess == ProcessType.RESTART)
            {
                // Only the completion of the descriptor write counts; completions for other
                // handles in this state are ignored.
                if (e.chrhandle == dfuCharacteristicConfigHandle && e.chrhandle > 0)
                {
                    // Sends the second reset item, the 01 write to the DFU characteristic, after
                    // which the caller closes the port and rescans for the OneDFU advertiser.
                    AttributeWriteParam.runNextAttrWriteCommand(serialPort, dfuResetCommandQueue);
                    Thread.Sleep(500);
                    Console.WriteLine("Device is now in SmartOneDFU mode...");
                    isCurrentCommandSuccessful = true;
                    ShouldDisconnectAndReconnectToSmartOneDFU.Set();
                }
            }

            else if (currentProcess == ProcessType.INFORMATION_GATHERING_SMARTONEDFU)
            {
                if (e.chrhandle == dfuCharacteristicConfigHandle && e.chrhandle > 0)
                {
                    Console.WriteLine("Device Notifications have been enabled on SmartOneDfu, Inquiring Information now...");
                    // Sends 06 01 on the control point; the state set next makes the reply to this
                    // request start the init packet.
                    AttributeWriteParam.runNextAttrWriteCommand(serialPort, dfuInformationGatheringCommandQueue);
                    currentProcess = ProcessType.UPLOAD_INIT_PACKET;
                    Thread.Sleep(500);
                    isCurrentCommandSuccessful = true;
                    ShouldCompareAndSendInitPacket.Set();
                }
            }
        }

        /// <summary>
        /// Fills the handles in the order find-information reports them; the config descriptor
        /// counts only once the DFU characteristic or control point handle is known, and each later
        /// match overwrites it, so the last such descriptor in the range is kept.
        /// </summary>
        private static void ATTClientFindInformationFoundEvent(object sender, FindInformationFoundEventArgs e)
        {
            Console.WriteLine("Characteristics Found: " + BitConverter.ToString(e.uuid));
            if (e.uuid.SequenceEqual(DfuCharacteristicUUID))
            {
                dfuCharacteristicHandle = e.chrhandle;
                Console.WriteLine("Dfu Characteristic Found, with handle: " + dfuCharacteristicHandle);
            }
            else if (e.uuid.SequenceEqual(DFUCharateristicConfigurationUUID) && dfuCharacteristicHandle > 0)
            {
                dfuCharacteristicConfigHandle = e.chrhandle;
                Console.WriteLine("DFU Characteristic Config Found, with handle: " + dfuCharacteristicConfigHandle);
            }
            else if (e.uuid.SequenceEqual(DFUCharateristicConfigurationUUID) && dfuControlPointCharacteristicHandle > 0)
            {
                dfuCharacteristicConfigHandle = e.chrhandle;
                Console.WriteLine("DFU Characteristic Config Found, with handle: " + dfuCharacteristicConfigHandle);
            }
            else if (e.uuid.SequenceEqual(DfuControlCharacteristicUUID))
            {
                dfuControlPointCharacteristicHandle = e.chrhandle;
                Console.WriteLine("DFU Control Point Characteristic Found, with handle: " + dfuControlPointCharacteristicHandle);
            }
            else if (e.uuid.SequenceEqual(DfuDataPointCharacteristicUUID))
            {
                dfuDataPointCharacteristicHandle = e.chrhandle;
                Console.WriteLine("DFU Data Point Characteristic Found, with handle: " + dfuDataPointCharacteristicHandle);
            }
        }

        /// <summary>
        /// Drives the init and firmware uploads from control point notifications. Byte 1 of a reply
        /// names the request it answers and byte 2 holds the result, 1 meaning success: 06 with
        /// success hands the reply to PrepareInitPacket or StartFirmwareProcess, 02 moves to the
        /// create request, 01 sends object data, 03 compares CRCs and 04 moves to the next object
        /// or finishes.
        /// </summary>
        private static void ATTClientAttributeValueEvent(object sender, AttributeValueEventArgs e)
        {
            // This only works for the Control Point Characteristic
            if (e.atthandle == dfuControlPointCharacteristicHandle)
            {
                Console.WriteLine("Reply received from DFU Control Point Characteristic: " + BitConverter.ToString(e.value));

                // Replies under three bytes have no request and result bytes to test.
                if (e.value.Length < 3)
                {
                    return;
                }

                // If we received the right response, if not something is not right
                if (e.value[2] == 0x01 && e.value[1] == 0x06)
                {
                    // A 06 reply whose result is not 1 falls to the else branch below, which
                    // handles no request number 06, so it is dropped.
                    if (currentProcess == ProcessType.UPLOAD_INIT_PACKET)
                    {
                        PrepareInitPacket(e);
                    }
                    else if (currentProcess == ProcessType.UPLOAD_FIRMWARE)
                    {
                        StartFirmwareProcess(e);
                    }
                }
                else
                {
                    // Request Number, Offset after parsing
                    if (e.value[1] == 0x02)
                    {
                        // Reply to the receipt-notification setting: sends the init create request
                        // still waiting in the queue.
                        AttributeWriteParam.runNextAttrWriteCommand(serialPort, initPrepareCommandQueue);
                    }
                    // Send Command Response
                    else if (e.value[1] == 1)
                    {
                        // Create reply: the object now exists on the device, so its data can
                        // follow.
                        if (currentProcess == ProcessType.UPLOAD_INIT_PACKET)
                        {
                            writeInitData(initStream);
                        }
                        else if (currentProcess == ProcessType.UPLOAD_FIRMWARE)
                        {
                            // Configure Firmware
                            if (offsetFirmware == 0)
                            {
                                // Offset 0 means the device holds nothing yet: the first object is
                                // min(max size, image length), so a 3000-byte image with a 4096
                                // maximum goes as one 3000-byte object.
                                onUpdateStatusText("Firmware Process: " + previousSuccessfullySentOffsetFirmware / 1000 + " KB transferred out of " + firmwareStream.Length / 1000 + " KB");
                                uint objectSize = Math.Min(maxSizeFirmware, (uint)firmwareStream.Length);
                                byte[] inputValue = new byte[objectSize];
                                Array.Copy(firmwareStream, (long)offsetFirmware, inputValue, 0, (long)objectSize);
                                writeFirmwareData(inputValue);
                            }
                            else
                            {
                                Console.WriteLine("Writing Firmware Data.");

                                // A mismatch leaves offsetFirmware at the device's reported
                                // offset; sending resumes from the last offset whose CRC matched,
                                // which is how a failed object gets resent.
                                if (previousSuccessfullySentOffsetFirmware != offsetFirmware)
                                {
                                    offsetFirmware = previousSuccessfullySentOffsetFirmware;
                                }

                                // With 10,000 bytes, a 4096 maximum and offset 4096, 5904 remain,
                                // so a full 4096 slice goes; at offset 8192 only 1808 remain, they
                                // go as the last object and the state becomes FIRMWARE_DONE.
                                if ((firmwareStream.Length - offsetFirmware) > maxSizeFirmware)
                                {
                                    byte[] inputValue = new byte[maxSizeFirmware];
                                    Array.Copy(firmwareStream, (long)offsetFirmware, inputValue, 0, (long)maxSizeFirmware);
                                    writeFirmwareData(inputValue);
                                }
                                else
                                {
                                    uint remainingSize = ((uint)firmwareStream.Length - offsetFirmware);
                                    byte[] inputValue = new byte[remainingSize];
                                    Array.Copy(firmwareStream, (long)offsetFirmware, inputValue, 0, (long)remainingSize);
                                    writeFirmwareData(inputValue);
                                    currentProcess = ProcessType.FIRMWARE_DONE;
                                }
                            }
                        }

                    }
                    // Send Command Response 
                    else if (e.value[1] == 0x03)
                    {
                        // The CRC reply needs the offset at bytes 3–6 and the CRC at bytes 7–10.
                        if (e.value.Length < 11)
                        {
                            return;
                        }

                        // Set CRC value
                        byte[] crc = new byte[4];
                        Array.Copy(e.value, 7, crc, 0, 4);
                        UInt32 intCRCValue = BitConverter.ToUInt32(crc, 0);
                        Console.WriteLine("CRC Value: " + BitConverter.ToString(crc) + ", with Int value: " + intCRCValue);

                        // Set Offset value
                        byte[] offset = new byte[4];
                        Array.Copy(e.value, 3, offset, 0, 4);
                        UInt32 intOffsetValue = BitConverter.ToUInt32(offset, 0);
                        Console.WriteLine("Offset Value: " + BitConverter.ToString(offset) + ", with Int value: " + intOffsetValue);

                        if (currentProcess == ProcessType.UPLOAD_INIT_PACKET)
                        {
                            // For the init packet a match sends the queued 04 execute; a mismatch
                            // is only logged.
                            if (CRC_INIT_PACKET == intCRCValue)
                            {
                                Console.WriteLine("INIT CRC Matched. Resuming processes.");
                                AttributeWriteParam.runNextAttrWriteCommand(serialPort, initCommandQueue);
                            }
                            else
                            {
                                Console.WriteLine("INIT Calculated CRC: " + CRC_INIT_PACKET + ", did not match: " + intCRCValue);
                            }
                        }
                        else if (currentProcess == ProcessType.UPLOAD_FIRMWARE || currentProcess == ProcessType.FIRMWARE_DONE)
                        {
                            // An offset past the image cannot be checked against it, so the reply
                            // is ignored.
                            if (intOffsetValue > firmwareStream.Length)
                            {
                                Console.WriteLine("Offset Value: " + intOffsetValue + " is beyond the firmware length: " + firmwareStream.Length);
                                return;
                            }

                            // Must run before offsetFirmware takes the reply's value: the CRC
                            // covers the verified prefix up to the object's start plus the object
                            // just sent, which should equal the device's CRC at its new offset.
                            calculateCRC();

                            crcFirmware = intCRCValue;
                            offsetFirmware = intOffsetValue;

                            // Example: after two 4096-byte objects the device reports offset 8192
                            // and the CRC of bytes 0–8191; calculateCRC built the same range from
                            // the 4096 prefix bytes and the second object.
                            if (crcFirmware == CRC_FIRMWARE)
                            {
                                errorCounter = 0;
                                previousSuccessfullySentOffsetFirmware = offsetFirmware;

                                onUpdateStatusText("Firmware Process: " + previousSuccessfullySentOffsetFirmware / 1000 + " KB transferred out of " + firmwareStream.Length / 1000 + " KB");
                                // On a match the queued 04 execute goes out and the verified
                                // offset becomes the resend point.
                                AttributeWriteParam.runNextAttrWriteCommand(serialPort, firmwareCommandQueue);
                            }
                            else
                            {
                                Console.WriteLine("CRC Didn't match, should retry now. After 150ms");
                                // this is where we should resend the firmware...
                                if (errorCounter > 6)
                                {
                                    // After seven mismatches in a row the next one restarts the
                                    // count at 1, so the per-chunk delay falls from 100 ms back to
                                    // 90 ms.
                                    errorCounter = 0;
                                }
                                errorCounter++;
                                CRC_FIRMWARE = 0;
                                firmwareCommandQueue.Clear(); // always keep this, to clear it out of any lingering attribute writes
                                // Back to UPLOAD_FIRMWARE, also after the last object, so that the
                                // create reply is handled.
                                currentProcess = ProcessType.UPLOAD_FIRMWARE;
                                // The create reply to this request is what resends the object: in
                                // UPLOAD_FIRMWARE it restores offsetFirmware to the last verified
                                // offset and sends that slice again.
                                writeMaxObjectSize((int)(maxPageSize));
                            }
                        }

                    }
                    else if (e.value[1] == 0x04)
                    {
                        Console.WriteLine("Process: " + currentProcess + ", evalue0: " + e.value[0] + ", evalue1: " + e.value[1] + ", evalue2: " + e.value[2] + ", evalue3: " + e.value[2]);
                        // Execute reply; what follows depends on the phase.
                        if (currentProcess == ProcessType.UPLOAD_INIT_PACKET)
                        {
                            // A failed init execute ends the run with a dialog and CleanUp.
                            if (e.value[2] != 0x01)
                            {
                                onErrorDialog("Unable to successfully run command: " + currentProcess + ". The device right now is in reset mode. Please wait for 5 minutes and try again...");
                                CleanUp();
                                return; // This didn't work Response Code was not 1, so exciting.
                            }

                            // Switches to the firmware phase, so the 06 02 reply goes to
                            // StartFirmwareProcess.
                            currentProcess = ProcessType.UPLOAD_FIRMWARE;
                            Console.WriteLine("Current Process is: " + currentProcess);
                            GatherFirmwareInformationFromSmartOneDfu();
                        }
                        else if (currentProcess == ProcessType.UPLOAD_FIRMWARE)
                        {
                            // A failed firmware execute is logged and nothing more is sent.
                            if (e.value[2] != 0x01)
                            {
                                Console.WriteLine("Not successs...");
                                return; // This didn't work Response Code was not 1, so exciting.
                            }

                            // If it is lasttime.
                            if ((firmwareStream.Length - offsetFirmware) > maxSizeFirmware)
                            {
                                // Remaining bytes decide the next object size: more than the
                                // maximum asks for a full object, otherwise exactly the remainder.
                                Console.WriteLine("Writing Max Object size (COMPLETE): " + maxSizeFirmware + ", and the currentProcess is: " + currentProcess + ", and the offset is: " + offsetFirmware);
                                writeMaxObjectSize((int)maxSizeFirmware);
                            }
                            else
                            {
                                Console.WriteLine("Writing Max Object size (LAST): " + (int)(firmwareStream.Length - offsetFirmware) + ", and the currentProcess is: " + currentProcess + ", and the offset is: " + offsetFirmware);
                                writeMaxObjectSize((int)(firmwareStream.Length - offsetFirmware));
                            }

                        }
                        else if (currentProcess == ProcessType.FIRMWARE_DONE)
                        {
                            // Completion requires the verified offset to equal the image length;
                            // an execute reply in this state otherwise changes nothing.
                            if (offsetFirmware == firmwareStream.Length)
                            {
                                Console.WriteLine("Cleaning Up after Firmware Process...");
                                onUpdateStatusText("Firmware Process Complete.");
                                onUpdateProgressBar(0);
                                onUpdateProgrammerListView(currentESN);
                                // Finishing raises status, a zero progress step and the ESN for
                                // the list view, then closes without the disconnect dialog.
                                CleanUp();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the bytes the device should hold after the last object, the image from 0 to
        /// offsetFirmware followed by previousDataReceived, and stores their CRC32 in CRC_FIRMWARE.
        /// offsetFirmware must still be the start of that object when this runs.
        /// </summary>
        private static void calculateCRC()
        {
            byte[] checksummedData;
            // This means nothing available
            if (offsetFirmware == 0)
            {
                // At offset 0 the object alone is everything received, so no prefix is copied.
                checksummedData = previousDataReceived;
            }
            else
            {
                // For offset 4096 and a 4096-byte object this checksums 8192 bytes.
                byte[] verifiedPrefix = new byte[offsetFirmware];
                Array.Copy(firmwareStream, 0, verifiedPrefix, 0, offsetFirmware);
                checksummedData = Combine(verifiedPrefix, previousDataReceived);
            }
            CRC_FIRMWARE = Crc32.Compute(checksummedData);
            CRC_FIRMWARE &= 0xFFFFFFFF;
            Console.WriteLine("CRC Firmware Calculated modified: " + CRC_FIRMWARE + ", with length: " + previousDataReceived.Length);
        }

        /// <summary>
        /// This function will get serial port number of this meachine for Bluegiga BLE Dongle.
        /// </summary>
        /// <returns></returns>
        public static SerialPort getBLEDonglePort()
        {
            // Searches WMI's Win32_SerialPort entries for the first whose Description equals
            // BluegigaBLEDescription and returns an unopened 115200-baud 8N1 port for its DeviceID
            // with DataReceivedHandler attached; returns null when none matches.
            SerialPort serialPort = null;
            GeneralLogWrite.getInstance().generalLogWriting("Search for Bluegiga BLE Dongle");


            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_SerialPort");
            foreach (ManagementObject win32SerialPort in searcher.Get())
            {
                // Description can be "Bluegiga Bluetooth Low Energy"
                if (win32SerialPort["Description"].ToString().Equals(BluegigaBLEDescription))
                {
                    GeneralLogWrite.getInstance().generalLogWriting("Bluegiga BLE Dongle Detected");
                    serialPort = new SerialPort();
                    serialPort.BaudRate = 115200;
                    serialPort.DataBits = 8;
                    serialPort.StopBits = StopBits.One;
                    serialPort.Parity = Parity.None;
                    // Hooked here, so every port this returns feeds the current bglib once Init
                    // opens it.
                    serialPort.DataReceived += new SerialDataReceivedEventHandler(DataReceivedHandler);
                    serialPort.PortName = win32SerialPort["DeviceID"].ToString();
                    return serialPort;
                }
            }
            GeneralLogWrite.getInstance().generalLogWriting("Unable to Detect Bluegiga BLE Dongle");
            return serialPort;
        }

        /// <summary>
        /// Two writes that send the device to its bootloader: 02 00 to the config descriptor, then
        /// 01 to the DFU characteristic once that write completes.
        /// </summary>
        private static Queue<AttributeWriteParam> getDfuResetCommand(byte connectionHandle, UInt16 dfuConfigHandle, UInt16 dfuCharacteristicHandle)
        {
            Queue<AttributeWriteParam> resetCommandQueue = new Queue<AttributeWriteParam>();
            resetCommandQueue.Enqueue(new AttributeWriteParam(connectionHandle, dfuConfigHandle, new byte[] { 0x02, 0x00 }));
            resetCommandQueue.Enqueue(new AttributeWriteParam(connectionHandle, dfuCharacteristicHandle, new byte[] { 0x01 }));

            return resetCommandQueue;
        }

        /// <summary>
        /// Two writes: 01 00 to the config descriptor, then 06 01 on the control point, whose reply
        /// carries the init object's maximum size, offset and CRC.
        /// </summary>
        private static Queue<AttributeWriteParam> getDfuInformationForInitPacketCommand(byte connectionHandle, UInt16 dfuConfigHandle, UInt16 dfuCharacteristicHandle)
        {
            Queue<AttributeWriteParam> informationCommandQueue = new Queue<AttributeWriteParam>();
            informationCommandQueue.Enqueue(new AttributeWriteParam(connectionHandle, dfuConfigHandle, new byte[] { 0x01, 0x00 }));
            informationCommandQueue.Enqueue(new AttributeWriteParam(connectionHandle, dfuCharacteristicHandle, new byte[] { 0x06, 0x01 }));

            return informationCommandQueue;
        }

        /// <summary>
        /// Init prepare queue: receipt notifications off, then a create request of type 01 sized to
        /// the whole init file; initStream must already be loaded.
        /// </summary>
        private static Queue<AttributeWriteParam> getInitPrepareWriteCommand(byte connectionHandle, UInt16 dfuCharacteristicControlPointHandle)
        {
            Queue<AttributeWriteParam> initProcessPacketPrepareCommandQueue = new Queue<AttributeWriteParam>();
            // According to the API requirements: 
            /*
             * [0x02, numberOfPackets]
             * numberOfPackets
             * 	0: disable positive confirmation for
                received packets on DFU –CP
                1: enable positive confirmation for
                received packets on DFU –CP
             */
            byte[] prn = { 0x02, 0x00, 0x00 };
            setNumberOfPackets(prn, 0);
            initProcessPacketPrepareCommandQueue.Enqueue(new AttributeWriteParam(connectionHandle, dfuCharacteristicControlPointHandle, prn));

            // In the object creation request, the image type is set to "Init Pakcet".
            int imageSize = initStream.Length; // size in bytes, must be 4 bytes long 
            // A 142-byte init file gives 01 01 8E 00 00 00.
            byte[] create_obj = { 0x01, 0x01, 0x00, 0x00, 0x00, 0x00 };
            setObjectSize(create_obj, imageSize); // size in bytes, must be 4 bytes long 
            initProcessPacketPrepareCommandQueue.Enqueue(new AttributeWriteParam(connectionHandle, dfuCharacteristicControlPointHandle, create_obj));

            return initProcessPacketPrepareCommandQueue;
        }

        /// <summary>
        /// Data, CRC request, execute: runNextAttrWriteCommandWithCRC sends the first two together
        /// and the execute waits for a matching CRC.
        /// </summary>
        private static Queue<AttributeWriteParam> getInitWriteCommand(byte connectionHandle, UInt16 dfuCharacteristicDataPointHandle, UInt16 dfuCharacteristicControlPointHandle, byte[] initData)
        {
            Queue<AttributeWriteParam> initProcessPacketWriteCommandQueue = new Queue<AttributeWriteParam>();

            // Page 16
            // https://www.nordicsemi.com/eng/nordic/download_resource/54550/16/69814714
            initProcessPacketWriteCommandQueue.Enqueue(new AttributeWriteParam(connectionHandle, dfuCharacteristicDataPointHandle, initData));
            // Command is: 0x03 ( Calculate Checksum )
            initProcessPacketWriteCommandQueue.Enqueue(new AttributeWriteParam(connectionHandle, dfuCharacteristicControlPointHandle, new byte[] { 0x03 }));
            // Command is: 0x04 ( Execute )
            initProcessPacketWriteCommandQueue.Enqueue(new AttributeWriteParam(connectionHandle, dfuCharacteristicControlPointHandle, new byte[] { 0x04 }));

            return initProcessPacketWriteCommandQueue;
        }

        /// <summary>
        /// Same three-step shape as the init queue, for one firmware object.
        /// </summary>
        private static Queue<AttributeWriteParam> getFirmwareCommand(byte connectionHandle, UInt16 dfuCharacteristicDataPointHandle, UInt16 dfuCharacteristicControlPointHandle, byte[] firmwareData)
        {
            Queue<AttributeWriteParam> initProcessPacketWriteCommandQueue = new Queue<AttributeWriteParam>();

            // Page 16
            // https://www.nordicsemi.com/eng/nordic/download_resource/54550/16/69814714
            initProcessPacketWriteCommandQueue.Enqueue(new AttributeWriteParam(connectionHandle, dfuCharacteristicDataPointHandle, firmwareData));
            // Command is: 0x03 ( Calculate Checksum )
            initProcessPacketWriteCommandQueue.Enqueue(new AttributeWriteParam(connectionHandle, dfuCharacteristicControlPointHandle, new byte[] { 0x03 }));
            // Command is: 0x04 ( Execute )
            initProcessPacketWriteCommandQueue.Enqueue(new AttributeWriteParam(connectionHandle, dfuCharacteristicControlPointHandle, new byte[] { 0x04 }));

            return initProcessPacketWriteCommandQueue;
        }

        private static Queue<AttributeWriteParam> getReWriteFirmwareCommand(byte connectionHandle, UInt16 dfuCharacteristicDataPointHandle, UInt16 dfuCharacteristicControlPointHandle, byte[] firmwareData)
        {
            Queue<AttributeWriteParam> initProcessPacketReWriteCommandQueue = new Queue<AttributeWriteParam>();

            // NOTE The order of the calculate check and execute and data, is different because we hit the CRC wrong, so we need to throw out the cached data...
            initProcessPacketReWriteCommandQueue.Enqueue(new AttributeWriteParam(connectionHandle, dfuCharacteristicControlPointHandle, new byte[] { 0x03 }));
            initProcessPacketReWriteCommandQueue.Enqueue(new AttributeWriteParam(connectionHandle, dfuCharacteristicControlPointHandle, new byte[] { 0x04 }));
            initProcessPacketReWriteCommandQueue.Enqueue(new AttributeWriteParam(connectionHandle, dfuCharacteristicDataPointHandle, firmwareData));

            return initProcessPacketReWriteCommandQueue;
        }

        /// <summary>
        /// One write, 06 02 on the control point, whose reply carries the firmware object's maximum
        /// size, offset and CRC.
        /// </summary>
        private static Queue<AttributeWriteParam> getDfuInformationForFirmwarePacketCommand(byte connectionHandle, UInt16 dfuConfigHandle, UInt16 dfuCharacteristicHandle)
        {
            Queue<AttributeWriteParam> informationCommandQueue = new Queue<AttributeWriteParam>();
            informationCommandQueue.Enqueue(new AttributeWriteParam(connectionHandle, dfuCharacteristicHandle, new byte[] { 0x06, 0x02 }));

            return informationCommandQueue;
        }

        private static void writeInitPrepareCommand()
        {
            initPrepareCommandQueue = getInitPrepareWriteCommand(connectionHandle, dfuControlPointCharacteristicHandle);
            AttributeWriteParam.runNextAttrWriteCommand(serialPort, initPrepareCommandQueue);
        }


        private static void writeInitData(byte[] data)
        {
            initCommandQueue = getInitWriteCommand(connectionHandle, dfuDataPointCharacteristicHandle, dfuControlPointCharacteristicHandle, data);
            AttributeWriteParam.runNextAttrWriteCommandWithCRC(serialPort, initCommandQueue, true);
        }

        private static void writeFirmwareData(byte[] data)
        {
            firmwareCommandQueue = getFirmwareCommand(connectionHandle, dfuDataPointCharacteristicHandle, dfuControlPointCharacteristicHandle, data);
            AttributeWriteParam.runNextAttrWriteCommandWithCRC(serialPort, firmwareCommandQueue, false);
        }

        private static void reWriteFirmwareData(byte[] data)
        {
            firmwareCommandQueue = getReWriteFirmwareCommand(connectionHandle, dfuDataPointCharacteristicHandle, dfuControlPointCharacteristicHandle, data);
            AttributeWriteParam.runNextAttrWriteCommandWithCRC(serialPort, firmwareCommandQueue, false);
        }

        public static string ParseFirmwareVersion(byte[] byteArr)
        {
            string returnString = "";
            for (int i = 0; i < byteArr.Length; i++)
            {
                if (i != (byteArr.Length - 1))
                {
                    returnString += int.Parse(byteToHexString(byteArr[i]), System.Globalization.NumberStyles.HexNumber) + ".";
                }
                else
                {
                    returnString += int.Parse(byteToHexString(byteArr[i]), System.Globalization.NumberStyles.HexNumber);
                }
            }
            return returnString;
        }

        /// <summary>
        /// Returns two lowercase hex digits followed by a space, for example "0a ".
        /// </summary>
        public static string byteToHexString(byte byteUnit)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0:x2} ", byteUnit);

            return sb.ToString();
        }

        /// <summary>
        /// Sends a create request of type 02 straight to the control point, bypassing the queues;
        /// the parameter hides the maxPageSize field. 4096 encodes as 01 02 00 10 00 00.
        /// </summary>
        private static void writeMaxObjectSize(int maxPageSize)
        {
            // https://www.nordicsemi.com/eng/nordic/download_resource/54550/16/69814714
            // 0x02 is command for create' which expects an image type and the maximum size of the image. 
            byte[] create_obj = { 0x01, 0x02, 0x00, 0x00, 0x00, 0x00 };
            setObjectSize(create_obj, maxPageSize);
            bglib.SendCommand(serialPort, bglib.BLECommandATTClientAttributeWrite(connectionHandle, dfuControlPointCharacteristicHandle, create_obj));
        }

        /// <summary>
        /// Writes the value little-endian into bytes 1 and 2: 300 gives 2C 01.
        /// </summary>
        private static void setNumberOfPackets(byte[] data, int value)
        {
            data[1] = (byte)(value & 0xFF);
            data[2] = (byte)((value >> 8) & 0xFF);
        }


        /// <summary>
        /// This method will convert the Stream into byte Array.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private static byte[] ReadFully(Stream input)
        {
            // Copies the stream to its end in 16 KB reads; the stream is left open for the caller.
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Get index of item in the listview, if not find the item it returns -1.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        private static int getIndex(string item, ListView list)
        {
            for (int i = 0; i < list.Items.Count; i++)
            {
                if (list.Items[i].ToString().Equals(item))
                {
                    return i;
                }
            }

            return -1; // Not Found
        }

        /// <summary>
        /// Writes the value little-endian into bytes 2 to 5, so the first two bytes, opcode and
        /// type, stay as the caller set them.
        /// </summary>
        private static void setObjectSize(byte[] data, int value)
        {
            data[2] = (byte)(value & 0xFF);
            data[3] = (byte)((value >> 8) & 0xFF);
            data[4] = (byte)((value >> 16) & 0xFF);
            data[5] = (byte)((value >> 24) & 0xFF);
        }


        /// <summary>
        /// Lowercase hex with a space after each byte, used for the address in the
        /// connection-status log.
        /// </summary>
        private static string ByteArrayToHexString(byte[] ba)
        {
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
                hex.AppendFormat("{0:x2} ", b);
            return hex.ToString();
        }

        /// <summary>
        /// Bytes that fit before the current object is full, capped by what is left: image 10,000,
        /// sent 5000, max 4096 gives min(5000, 4096 − 904) = 3192.
        /// </summary>
        private static int getAvailableObjectSizeIsBytes(int imageSizeInBytes, int bytesSent, int maxObjectSizeInBytes)
        {
            int bytesNotSent = imageSizeInBytes - bytesSent;
            int bytesInCurrentObject = maxObjectSizeInBytes - (bytesSent % maxObjectSizeInBytes);
            return Math.Min(bytesNotSent, bytesInCurrentObject);
        }



        /*
        * Internal Method: Initialize readers and files to be used
        */
        private static FileStream getStreamFromPath(string path)
        {
            // Probes with a StreamReader and, while it is open, opens the returned FileStream with
            // read sharing, which the reader's own read share permits. A missing file or folder
            // raises an IOException subclass, caught by the outer handler with a dialog and null.
            // The caller owns and must dispose the returned stream.
            try
            {
                using (StreamReader sr = new StreamReader(path))
                {
                    try
                    {
                        return File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                    }
                    catch (IOException ex)
                    {
                        onErrorDialog("Unable to open file. Make sure that your file is not corrupted: " + ex.ToString());
                        return null;
                    }
                }
            }
            catch (IOException ex)
            {
                Console.WriteLine("Catching Argument Exception: " + ex.ToString());
                onErrorDialog("Init File object is null. Unable to read the file, make sure that your iris_app_dfu_release file is at " + path);
                return null;
            }
        }

        /// <summary>
        /// Reports whether the file can be opened for reading; on an IOException it also raises the
        /// error dialog before returning false.
        /// </summary>
        private static bool doesExist(string path)
        {
            try
            {
                using (StreamReader sr = new StreamReader(path))
                {

                    return true;

                }

            }
            catch (IOException ex)
            {
                Console.WriteLine("Catching Argument Exception: " + ex.ToString());
                onErrorDialog("Init File object is null. Unable to read the file, make sure that your iris_app_dfu_release file is at " + path);
                return false;
            }
        }

        /// <summary>
        /// 0 errors gives 85 ms, 1 gives 90 ms, and 2 or more give 100 ms.
        /// </summary>
        private static DELAY calculateDelay()
        {
            Console.WriteLine("Error Counter: " + errorCounter);
            // This method will return Low Delay for the first attempt, after that it will increase the impact...
            if (errorCounter == 0)
            {
                return DELAY.DelayLow;

            }
            else if (errorCounter == 1)
            {
                return DELAY.DelayMed;
            }
            else if (errorCounter >= 2)
            {
                return DELAY.DelayHigh;
            }
            return DELAY.DelayLow;
        }

        /// <summary>
        /// Returns a new array of a1 followed by a2; neither input is changed.
        /// </summary>
        private static byte[] Combine(byte[] a1, byte[] a2)
        {
            byte[] ret = new byte[a1.Length + a2.Length];
            Array.Copy(a1, 0, ret, 0, a1.Length);
            Array.Copy(a2, 0, ret, a1.Length, a2.Length);
            return ret;
        }
    }

}
