/*
 * Finds devices on serial ports and reads each one's identity and version data into the form's
 * list view. It first narrows the system port list to active ports whose WMI instance name
 * contains the Vid_067b&Pid_2303 text. If that lookup fails or finds nothing, it probes every
 * port. Each port is opened in turn and sent an ESN query, then firmware and hardware queries, and
 * an ADC query when isSmartOneSolar rejects the ESN. Each step runs only while
 * sCOMSError.sCRCErrorFlag is still clear, and a clean pass adds a row and removes the port from
 * COMS. Ports that failed are probed again esnRetry times with a shorter sequence, then a summary
 * message is shown. RXBuffer, the version fields and myESNVariable are shared and overwritten per
 * device, and _shouldStop is polled between steps so a cancel returns early.
 */
using System;
using System.IO.Ports;
using System.Management;
using System.Threading;
using System.Windows.Forms;
using ns;

namespace SMARTONEB
{
    public partial class geminiConfigToolForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// showConfirmation is read only at the very end: when errors were recorded and at least
        /// one row was added, it decides whether the "does not match" hint is shown. The call
        /// blocks for several seconds per port, because of the fixed Thread.Sleep pauses and up to
        /// 3 s of read timeout per step. Form updates go through helper calls such as listViewAdd
        /// and progressBarIncrement, plus one explicit Invoke.
        /// </summary>
        private void queryESN(bool showConfirmation)
        {
            //Query ESN Bytes
            byte[] esnQueryBytesREV2 = { 0xAA };
            // In every query frame the second byte is also the count passed to SerialPort.Write,
            // so each frame is sent whole: 5 bytes for the first three queries, 6 for
            // adcQueryBytes. The third byte of each query must be echoed in the third byte of the
            // matching reply, otherwise the port is logged as a response error.
            byte[] esnQueryBytes = { 0xAA, 0x05, 0x01, 0x50, 0xD5 };
            byte[] firmwareQueryBytes = { 0xAA, 0x05, 0x05, 0x74, 0x93 };
            byte[] hardwareQueryBytes = { 0xAA, 0x05, 0x02, 0xCB, 0xE7 };
            byte[] adcQueryBytes = { 0xAA, 0x06, 0xFD, 0x10, 0x65, 0x88 };
            // ctr first counts the WMI matches stored in thisCOMSArray, then is reused to count
            // the empty slots that must be trimmed away.
            int ctr = 0;
            int totalPortCount = SerialPort.GetPortNames().Length;
            // The array is sized to the number of port names Windows reports, so WMI matches can
            // fill at most that many slots; any slot not filled stays null until the marker pass
            // below.
            string[] thisCOMSArray = new string[totalPortCount];
            bool isPortIssue = false;
            logWrite.generalLogWriting("queryESN ports: " + totalPortCount);

            // A zero length here means GetPortNames returned no names at all. The user gets a
            // message box and nothing is probed.
            if (thisCOMSArray.Length == 0)
            {
                System.Windows.Forms.MessageBox.Show("Windows is not registering any SMARTONE Configuration Cables", "Error");
                return;
            }

            try
            {
                // Each MSSerial_PortName row from root\WMI yields InstanceName, Active and
                // PortName as strings. Any exception anywhere in this block sets isPortIssue,
                // which makes the method fall back to probing every system port. That includes a
                // WMI failure, a null property whose ToString throws, or more matches than
                // thisCOMSArray has slots.
                using (ManagementObjectSearcher searcherUsb = new ManagementObjectSearcher
                                    (@"root\WMI", "SELECT * FROM MSSerial_PortName"))
                foreach (ManagementObject queryObj in searcherUsb.Get())
                {
                    string portName = queryObj["InstanceName"].ToString();
                    string portActive = queryObj["Active"].ToString();
                    // Both tests are substring checks on the property text, so a port qualifies
                    // only if its instance name holds that exact Vid/Pid text and its Active value
                    // renders as containing "True".
                    if (portName.Contains("Vid_067b&Pid_2303") && portActive.Contains("True"))
                    {
                        thisCOMSArray[ctr] = (queryObj["PortName"].ToString());
                        ctr++;
                    }
                }
                // A nonzero count means at least one adapter port was found; zero sends the method
                // to the all-ports fallback through isPortIssue.
                if (ctr != 0)
                {
                    ctr = 0;

                    // Every null slot is overwritten with the "DDDDDDD" marker and counted.
                    // Array.IndexOf finds the first remaining null, which is the slot being
                    // visited because earlier nulls are already replaced. Example: 4 system ports
                    // with matches COM5 and COM3 give [COM5, COM3, null, null], which becomes two
                    // markers with ctr = 2.
                    Array.ForEach(thisCOMSArray, s =>
                    {
                        if (s == null)
                        {
                            thisCOMSArray.SetValue("DDDDDDD", Array.IndexOf(thisCOMSArray, null));
                            ctr++;
                        }
                    });
                    // The trim below drops the last ctr entries after this sort. It removes
                    // exactly the markers only when StringLogicalComparer orders "DDDDDDD" after
                    // every real port name. In the example that leaves [COM3, COM5].
                    Array.Sort(thisCOMSArray, StringLogicalComparer.Default);
                    if (ctr > 0)
                    {
                        Array.Resize(ref thisCOMSArray, thisCOMSArray.Length - ctr);
                    }
                }
                else
                {
                    isPortIssue = true;
                }
            }
            catch
            {
                isPortIssue = true;
            }
            // COMS starts as the full system list and is replaced by the filtered WMI list only
            // when that lookup succeeded, so the fallback path probes every port Windows reports.
            string[] COMS = SerialPort.GetPortNames();

            if (!isPortIssue)
            {
                // Resize sets COMS to the filtered length first so that Array.Copy fills it
                // exactly, with no leftover system names after the copied entries.
                Array.Resize(ref COMS, thisCOMSArray.Length);
                Array.Copy(thisCOMSArray, COMS, thisCOMSArray.Length);
            }

            // A single entry needs no sort. An empty list returns at once, before any port is
            // opened.
            if (COMS.Length > 1)
            {
                Array.Sort(COMS, StringLogicalComparer.Default);
            }
            else if (COMS.Length == 0)
            {
                return;
            }
            //remove duplicates from actual windows com ports array
            int j = 0;
            // removedCnt counts the duplicates marked below; sOErrorCtr is declared here but reset
            // to 0 again just before probing starts.
            int removedCnt = 0;
            byte sOErrorCtr = 0;
            // After sorting, equal names sit next to each other, so comparing each entry with the
            // one before it finds every duplicate. Each later copy becomes "DDDDDD" (six letters,
            // unlike the seven-letter marker above). Example: [COM3, COM3, COM4] becomes [COM3,
            // DDDDDD, COM4], removedCnt = 1.
            for (; j < COMS.Length; j++)
            {
                if (j > 0)
                {
                    if (COMS[j] == COMS[j - 1])
                    {
                        COMS[j] = "DDDDDD";
                        removedCnt++;
                    }
                }
            }
            // The re-sort and trim remove as many tail entries as duplicates were marked. In the
            // example the result is [COM3, COM4], provided the comparer puts the marker after the
            // port names.
            if (removedCnt > 0)
            {
                Array.Sort(COMS, StringLogicalComparer.Default);
                Array.Resize(ref COMS, COMS.Length - removedCnt);
            }

            sCOMSError.setArraySize(COMS.Length);
            // This checkpoint comes before any port is opened, so a stop here leaves the list view
            // untouched; the same stop pattern recurs between every later step.
            if (_shouldStop)
            {
                talkToDeviceEnable(true);
                progressBarValue(0);
                return;
            }

            int x = 0;
            int portIndex = 0;
            uint receivedEsn = 0;
            bool isSmartOneCDevice = false;
            byte rxIndex = 0;
            int rxDataLength = 0;
            bool messageReceived = false;
            // pingCtr is the loop bound for the main pass. It shrinks together with x when a
            // successful port is removed from COMS, so each remaining port still gets one visit.
            int pingCtr = (COMS.Length);
            // Every port in both passes is opened at 9600 baud, 8 data bits, no parity and one
            // stop bit, and the same value is shown in the list row.
            int baudRate = 9600;
            // sCOMSError is cleared and sized to the final port count before probing. sOErrorCtr
            // restarts at 0 and from then on only grows, through the main pass and every retry,
            // always indexing the next free slot of sErrorCOMsArray.
            sCOMSError.Clear();
            sCOMSError.setArraySize(pingCtr);
            sOErrorCtr = 0;

            // The progress range is three units per port. A port that yields a row adds 3 and a
            // failed port adds 1. Example: 4 ports give a scale of 12; three successes and one
            // failure end at 10.
            decimal progressScale = (3 * pingCtr);
            decimal progressExec = progressScale;
            decimal counter = 0;

            // One SerialPort object is reused for every port by changing PortName. SerialPort
            // rejects a PortName change while the port is open, which is why each iteration closes
            // it first. The using block disposes it on the early cancellation returns as well.
            using (SerialPort esnSerialPort = new SerialPort(COMS[portIndex], baudRate, Parity.None, 8, StopBits.One))
            {
                for (; x < pingCtr; x++)
                {
                    // These per-device resets keep the previous port's C flag, TI
                    // release-candidate byte and ARM version bytes out of this port's row; TI
                    // major and minor are only overwritten when a firmware reply supplies them.
                    isSmartOneCDevice = false;
                    TI_FW_Ver_RC = ARM_FW_Ver_Major = ARM_FW_Ver_Minor = 0;
                    // Clearing the shared error flag at the start of each port is what lets the
                    // later steps run; any step that fails sets it again and skips the remaining
                    // queries for this port.
                    sCOMSError.sCRCErrorFlag = false;
                    try
                    {
                        if (esnSerialPort.IsOpen)
                        {
                            esnSerialPort.Close();
                            logWrite.generalLogWriting("esnSerialPort.Close");
                        }
                        // DTR is dropped while the port name changes and raised just before Open,
                        // so the line is asserted as the port opens. The finally block drops it
                        // again whatever the outcome.
                        esnSerialPort.DtrEnable = false;
                        if (portIndex < COMS.Length)
                        {
                            esnSerialPort.PortName = COMS[portIndex];

                            if (_shouldStop)
                            {
                                talkToDeviceEnable(true);
                                progressBarValue(0);
                                return;
                            }
                            esnSerialPort.DtrEnable = true;
                            esnSerialPort.Open();
                            // The 1.5 s pause after opening comes before the first write. The
                            // single prefix byte is then followed by a 500 ms pause before the
                            // full ESN frame.
                            Thread.Sleep(1500);
                            rxIndex = 0;
                            esnSerialPort.Write(esnQueryBytesREV2, 0, 1);
                            Thread.Sleep(500);
                            esnSerialPort.Write(esnQueryBytes, 0, esnQueryBytes[1]);
                            // ReadTimeout applies to each single-byte Read. A port that stops
                            // sending makes Read throw TimeoutException after 3 s, which the catch
                            // below records as an exception error for this port.
                            esnSerialPort.ReadTimeout = 3000;
                            // The receive loop stores one byte per Read at rxIndex and then
                            // advances it. A first byte other than 0xAA resets rxIndex so the next
                            // byte overwrites slot 0. At the second byte, rxDataLength becomes the
                            // length byte minus 5. The loop ends once rxIndex reaches that length
                            // byte. Example: AA 09 … stops after the ninth byte with rxDataLength
                            // = 4.
                            while (!messageReceived)
                            {
                                esnSerialPort.Read(RXBuffer, rxIndex++, 1);
                                if (RXBuffer[0] == 0xAA)
                                {
                                    if (rxIndex >= 2)
                                    {
                                        if (rxIndex == 2)
                                        {
                                            rxDataLength = RXBuffer[1] - 5;
                                        }
                                        // A length byte above 50 makes rxDataLength exceed 45, and
                                        // the loop stops right after the second byte. Example:
                                        // length byte 60 gives 55, and since 60 matches no
                                        // expected reply length, the port is then logged as a
                                        // command error.
                                        if (rxDataLength > 45)
                                        {
                                            rxIndex = 0;
                                            messageReceived = true;
                                        }
                                        else if (RXBuffer[1] > 0 && rxIndex >= RXBuffer[1])
                                        {
                                            rxIndex = 0;
                                            messageReceived = true;
                                        }
                                    }
                                }
                                else
                                {
                                    rxIndex = 0;
                                }
                            }
                            // A valid ESN reply is 9 bytes long. The ESN is bytes 3 to 6 taken
                            // most significant first. Example: 00 12 34 56 gives 0x123456, which
                            // is 1193046.
                            if (RXBuffer[1] == 9)
                            {
                                receivedEsn = Convert.ToUInt32((RXBuffer[3] << 24) + (RXBuffer[4] << 16) + (RXBuffer[5] << 8) + RXBuffer[6]);
                                // The CRC helper is given the whole buffer, and only its pass or
                                // fail result decides the branch. A passing frame still needs its
                                // third byte to echo the command byte sent.
                                if (CRCFunctions.Check16CRC(RXBuffer))
                                {
                                    if (RXBuffer[2] != esnQueryBytes[2])
                                    {
                                        // Each failure records the same three things: the port
                                        // name goes into sErrorCOMsArray at sOErrorCtr, the shared
                                        // flag is set, and a message is logged against the port.
                                        // The set flag skips the rest of this port and keeps it in
                                        // COMS for the retry pass.
                                        sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                        sCOMSError.sCRCErrorFlag = true;
                                        errorLogWrite("|ESN| Response Error -> 0x" + esnQueryBytes[2].ToString("X"), COMS[portIndex]);
                                    }
                                }
                                else
                                {
                                    sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                    sCOMSError.sCRCErrorFlag = true;
                                    errorLogWrite("CRC Error -> 0x" + esnQueryBytes[2].ToString("X"), COMS[portIndex]);
                                }
                            }
                            else
                            {
                                sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                sCOMSError.sCRCErrorFlag = true;
                                errorLogWrite("*Command Error -> 0x" + esnQueryBytes[2].ToString("X"), COMS[portIndex]);
                            }

                            if (_shouldStop)
                            {
                                talkToDeviceEnable(true);
                                progressBarValue(0);
                                return;
                            } //end shouldstop
                            // The ESN is decoded again here because the earlier decode happened
                            // before the CRC and echo checks; only a reply that passed both
                            // reaches this block.
                            if (!sCOMSError.sCRCErrorFlag)
                            {
                                receivedEsn = Convert.ToUInt32((RXBuffer[3] << 24) + (RXBuffer[4] << 16) + (RXBuffer[5] << 8) + RXBuffer[6]);
                                // Only the first eight bytes are formatted to hex, and they are
                                // written to the log only in the engineering build (engrVersion).
                                string[] hexByteStrings = new string[18];
                                for (int y2 = 0; y2 < 8; y2++)
                                {
                                    hexByteStrings[y2] = RXBuffer[y2].ToString("X2");
                                }
                                if (engrVersion)
                                {
                                    logWrite.generalLogWriting(" :: " + hexByteStrings[0] + hexByteStrings[1] + hexByteStrings[2] + hexByteStrings[3] + hexByteStrings[4] + hexByteStrings[5] + hexByteStrings[6] + hexByteStrings[7]);
                                }
                                // The buffer is cleared before the next query so that bytes left
                                // over from the longer ESN reply cannot be read as part of a
                                // shorter firmware reply, whose length byte and fields are read
                                // from the same slots.
                                Array.Clear(RXBuffer, 0, RXBuffer.Length);
                                for (int y2 = 0; y2 < 8; y2++)
                                {
                                    hexByteStrings[y2] = RXBuffer[y2].ToString("X2");
                                }
                                while (RXBuffer[0] == 0xAA)
                                {
                                    Array.Clear(RXBuffer, 0, RXBuffer.Length);
                                }
                                // Only ESNs from 1 to 0x1FFFFFFF go on to the firmware query.
                                // Example: 0x20000000 or 0 is logged as "*FW Invalid Error", and
                                // the port is left for the retry pass.
                                if ((receivedEsn > 0) && (receivedEsn <= 0x1fffffff))
                                {
                                    // myESNVariable is the shared field read by the list row, by
                                    // isSmartOneC on a hardware NAK, and by the log lines, so it
                                    // must be set before those steps run.
                                    myESNVariable = receivedEsn;

                                    messageReceived = false;
                                    Thread.Sleep(1500);
                                    esnSerialPort.ReadTimeout = 3000;
                                    rxIndex = 0;
                                    // The firmware frame is written 1.5 s after the ESN exchange,
                                    // and its reply goes through the same byte-by-byte framing
                                    // loop as the ESN reply.
                                    esnSerialPort.Write(firmwareQueryBytes, 0, firmwareQueryBytes[1]);
                                    while (!messageReceived)
                                    {
                                        esnSerialPort.Read(RXBuffer, rxIndex++, 1);

                                        if (RXBuffer[0] == 0xAA)
                                        {
                                            if (rxIndex >= 2)
                                            {
                                                if (rxIndex == 2)
                                                {
                                                    rxDataLength = RXBuffer[1] - 5;
                                                }
                                                if (rxDataLength > 45)
                                                {
                                                    rxIndex = 0;
                                                    messageReceived = true;
                                                }
                                                else if (RXBuffer[1] > 0 && rxIndex >= RXBuffer[1])
                                                {
                                                    rxIndex = 0;
                                                    messageReceived = true;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            rxIndex = 0;
                                        }
                                    }

                                    for (int y2 = 0; y2 < 8; y2++)
                                    {
                                        hexByteStrings[y2] = RXBuffer[y2].ToString("X2");
                                    }
                                    // The firmware reply length selects the layout. 11 bytes go to
                                    // setFirmwareVersionForSmartOneSolar, 9 bytes carry TI and ARM
                                    // major and minor, 8 bytes carry TI major, minor and release
                                    // candidate, and 7 bytes carry TI major and minor only. Any
                                    // other length is a command error.
                                    if (RXBuffer[1] == 11)
                                    {
                                        // sOErrorCtr is passed by ref so that the helper and this
                                        // method keep writing to the same next slot of
                                        // sErrorCOMsArray.
                                        setFirmwareVersionForSmartOneSolar(RXBuffer, firmwareQueryBytes, ref sOErrorCtr, COMS, portIndex);
                                    }
                                    else if (RXBuffer[1] == 9)
                                    {
                                        if (CRCFunctions.Check16CRC(RXBuffer))
                                        {
                                            if (RXBuffer[2] != firmwareQueryBytes[2])
                                            {
                                                sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                                sCOMSError.sCRCErrorFlag = true;
                                                errorLogWrite("|FW|9| Response Error -> 0x" + firmwareQueryBytes[2].ToString("X"), COMS[portIndex]);
                                            }
                                            else if (RXBuffer[3] != 0 && RXBuffer[5] != 0)
                                            {
                                                TI_FW_Ver_Major = RXBuffer[3];
                                                TI_FW_Ver_Minor = RXBuffer[4];
                                                ARM_FW_Ver_Major = RXBuffer[5];
                                                ARM_FW_Ver_Minor = RXBuffer[6];
                                            }
                                        }
                                        else
                                        {
                                            sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                            sCOMSError.sCRCErrorFlag = true;
                                            errorLogWrite("|FW| CRC Error -> 0x" + firmwareQueryBytes[2].ToString("X"), COMS[portIndex]);
                                        }
                                    }
                                    else if (RXBuffer[1] == 8)
                                    {
                                        if (CRCFunctions.Check16CRC(RXBuffer))
                                        {
                                            if (RXBuffer[2] != firmwareQueryBytes[2])
                                            {
                                                sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                                sCOMSError.sCRCErrorFlag = true;
                                                errorLogWrite("|FW|| Response Error -> 0x" + firmwareQueryBytes[2].ToString("X"), COMS[portIndex]);
                                            }
                                            else if (RXBuffer[3] != 0)
                                            {
                                                TI_FW_Ver_Major = RXBuffer[3];
                                                TI_FW_Ver_Minor = RXBuffer[4];
                                                TI_FW_Ver_RC = RXBuffer[5];
                                            }
                                        }
                                        else
                                        {
                                            sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                            sCOMSError.sCRCErrorFlag = true;
                                            errorLogWrite("||FW| CRC Error -> 0x" + firmwareQueryBytes[2].ToString("X"), COMS[portIndex]);
                                        }
                                    }
                                    else if (RXBuffer[1] == 7)
                                    {
                                        if (CRCFunctions.Check16CRC(RXBuffer))
                                        {
                                            if (RXBuffer[2] != firmwareQueryBytes[2])
                                            {
                                                sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                                sCOMSError.sCRCErrorFlag = true;
                                                errorLogWrite("|FW| Response Error -> 0x" + firmwareQueryBytes[2].ToString("X"), COMS[portIndex]);
                                            }
                                            else if (RXBuffer[3] != 0)
                                            {
                                                TI_FW_Ver_Major = RXBuffer[3];
                                                TI_FW_Ver_Minor = RXBuffer[4];
                                                TI_FW_Ver_RC = 0;
                                            }
                                        }
                                        else
                                        {
                                            sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                            sCOMSError.sCRCErrorFlag = true;
                                            errorLogWrite("||FW| CRC Error -> 0x" + firmwareQueryBytes[2].ToString("X"), COMS[portIndex]);
                                        }
                                    }
                                    else
                                    {
                                        sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                        sCOMSError.sCRCErrorFlag = true;
                                        errorLogWrite("|FW| Command Error -> 0x" + firmwareQueryBytes[2].ToString("X"), COMS[portIndex]);
                                    }
                                }
                                else
                                {
                                    sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                    sCOMSError.sCRCErrorFlag = true;
                                    errorLogWrite("*FW Invalid Error -> 0x" + firmwareQueryBytes[2].ToString("X"), COMS[portIndex]);
                                }
                                // After the firmware step, a 100 ms pause, a buffer clear and a
                                // reset of messageReceived prepare the next receive loop. If
                                // messageReceived stayed true, the next while loop would be
                                // skipped and stale bytes would be parsed.
                                Thread.Sleep(100);
                                Array.Clear(RXBuffer, 0, RXBuffer.Length);
                                messageReceived = false;
                            }
                            if (!sCOMSError.sCRCErrorFlag)
                            {
                                Array.Clear(RXBuffer, 0, RXBuffer.Length);
                                // The ESN range check repeats because this block is reached
                                // whenever the flag is still clear, independent of which branch
                                // the firmware step took.
                                if ((receivedEsn > 0) && (receivedEsn <= 0x1fffffff))
                                {
                                    myESNVariable = receivedEsn;

                                    messageReceived = false;
                                    Thread.Sleep(1000);
                                    esnSerialPort.ReadTimeout = 3000;
                                    rxIndex = 0;
                                    // The hardware frame is sent 1 s after the firmware step. Its
                                    // reply is either 6 bytes carrying a version in byte 3, or 5
                                    // bytes, which this code handles as a NAK.
                                    esnSerialPort.Write(hardwareQueryBytes, 0, hardwareQueryBytes[1]);
                                    while (!messageReceived)
                                    {
                                        esnSerialPort.Read(RXBuffer, rxIndex++, 1);

                                        if (RXBuffer[0] == 0xAA)
                                        {
                                            if (rxIndex >= 2)
                                            {
                                                if (rxIndex == 2)
                                                {
                                                    rxDataLength = RXBuffer[1] - 5;
                                                }
                                                if (rxDataLength > 45)
                                                {
                                                    rxIndex = 0;
                                                    messageReceived = true;
                                                }
                                                else if (RXBuffer[1] > 0 && rxIndex >= RXBuffer[1])
                                                {
                                                    rxIndex = 0;
                                                    messageReceived = true;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            rxIndex = 0;
                                        }
                                    }

                                    if (RXBuffer[1] == 6)
                                    {
                                        if (CRCFunctions.Check16CRC(RXBuffer))
                                        {
                                            if (RXBuffer[2] != hardwareQueryBytes[2])
                                            {
                                                sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                                sCOMSError.sCRCErrorFlag = true;
                                                errorLogWrite("|HW| Response Error -> 0x" + hardwareQueryBytes[2].ToString("X"), COMS[portIndex]);
                                            }
                                            else if (RXBuffer[3] != 0)
                                            {
                                                // HW_Version 3 marks the port as a C device for its
                                                // row and sets _areAnySmartOneC for the rest of the
                                                // form. HW_Version 4 is only logged, because Solar
                                                // handling later depends on
                                                // isSmartOneSolar(receivedEsn), not on this value.
                                                HW_Version = RXBuffer[3];
                                                if (HW_Version == 3)
                                                {
                                                    isSmartOneCDevice = true;
                                                    _areAnySmartOneC = true;
                                                    logWrite.generalLogWriting("SmartOneC Detected");

                                                    if (isAuthenticatedForGPS)
                                                    {
                                                        // Invoke runs the lambda on the thread that owns the
                                                        // form's handle, so the group box is enabled through
                                                        // the UI thread, and only when isAuthenticatedForGPS
                                                        // is already true.
                                                        this.Invoke((Action)(() => this.groupBox3.Enabled = true));
                                                    }
                                                }
                                                else if (HW_Version == 4)
                                                {
                                                    logWrite.generalLogWriting("SmartOneSolar Detected");
                                                }
                                            }
                                        }
                                        else
                                        {
                                            sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                            sCOMSError.sCRCErrorFlag = true;
                                            errorLogWrite("|HW| CRC Error -> 0x" + hardwareQueryBytes[2].ToString("X"), COMS[portIndex]);
                                        }
                                    }
                                    else if (RXBuffer[1] == 5)
                                    {
                                        // On a 5-byte reply, HW_Version is zeroed and
                                        // isSmartOneC(myESNVariable) decides the device type. Only
                                        // a false result sets _areAnySmartOneB; neither outcome
                                        // marks the port as failed.
                                        HW_Version = 0;
                                        isSmartOneCDevice = isSmartOneC(myESNVariable);
                                        logWrite.generalLogWriting("Nak'd _isSmartOneC " + isSmartOneCDevice);
                                        if (!isSmartOneCDevice)
                                        {
                                            _areAnySmartOneB = true;
                                            logWrite.generalLogWriting("_areAnySmartOneB " + _areAnySmartOneB);
                                        }
                                        else
                                        {
                                            logWrite.generalLogWriting("why isn't this working??????");
                                        }
                                    }
                                    else
                                    {
                                        sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                        sCOMSError.sCRCErrorFlag = true;
                                        errorLogWrite("|HW| Command Error -> 0x" + esnQueryBytes[2].ToString("X"), COMS[portIndex]);
                                    }
                                }
                                else
                                {
                                    sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                    sCOMSError.sCRCErrorFlag = true;
                                    errorLogWrite("|HW| ESN Invalid Error -> 0x" + esnQueryBytes[2].ToString("X"), COMS[portIndex]);
                                }
                                Thread.Sleep(100);
                                Array.Clear(RXBuffer, 0, RXBuffer.Length);
                                messageReceived = false;
                            }

                            if (!sCOMSError.sCRCErrorFlag)
                            {
                                // The ADC query runs only when isSmartOneSolar rejects the ESN, so
                                // Solar devices go straight from the hardware step to their list
                                // row.
                                if (!isSmartOneSolar(receivedEsn))
                                {
                                    Array.Clear(RXBuffer, 0, RXBuffer.Length);
                                    if ((receivedEsn > 0) && (receivedEsn <= 0x1fffffff))
                                    {
                                        myESNVariable = receivedEsn;

                                        messageReceived = false;
                                        Thread.Sleep(1000);
                                        esnSerialPort.ReadTimeout = 3000;
                                        rxIndex = 0;
                                        // This is the only 6-byte frame, so its second byte makes
                                        // Write send six bytes. The reply must be 8 bytes and echo
                                        // the third query byte.
                                        esnSerialPort.Write(adcQueryBytes, 0, adcQueryBytes[1]);
                                        while (!messageReceived)
                                        {
                                            esnSerialPort.Read(RXBuffer, rxIndex++, 1);

                                            if (RXBuffer[0] == 0xAA)
                                            {
                                                if (rxIndex >= 2)
                                                {
                                                    if (rxIndex == 2)
                                                    {
                                                        rxDataLength = RXBuffer[1] - 5;
                                                    }
                                                    if (rxDataLength > 45)
                                                    {
                                                        rxIndex = 0;
                                                        messageReceived = true;
                                                    }
                                                    else if (RXBuffer[1] > 0 && rxIndex >= RXBuffer[1])
                                                    {
                                                        rxIndex = 0;
                                                        messageReceived = true;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                rxIndex = 0;
                                            }
                                        }
                                        if (RXBuffer[1] == 8)
                                        {
                                            if (CRCFunctions.Check16CRC(RXBuffer))
                                            {
                                                if (RXBuffer[2] != adcQueryBytes[2])
                                                {
                                                    sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                                    sCOMSError.sCRCErrorFlag = true;
                                                    errorLogWrite("Response Error -> 0x" + esnQueryBytes[2].ToString("X"), COMS[portIndex]);
                                                }
                                                else if (RXBuffer[4] != 0)
                                                {
                                                    ADC_Response_High = RXBuffer[4];
                                                    ADC_Response_Low = RXBuffer[5];
                                                    ADC_Response = Convert.ToDouble((ADC_Response_High << Globals.shiftAnEightBitValueBy) + ADC_Response_Low);

                                                    // The logged figure is ((ADC_Response / 65536) −
                                                    // 0.45) × 30. Example: a raw 32768 gives 0.5 − 0.45
                                                    // = 0.05, times 30 = 1.5.
                                                    logWrite.generalLogWriting(myESNVariable + " ADC " + ((ADC_Response / 65536) - .45) * 30);
                                                }
                                            }
                                            else
                                            {
                                                sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                                sCOMSError.sCRCErrorFlag = true;
                                                errorLogWrite("|adc| CRC Error -> 0x" + esnQueryBytes[2].ToString("X"), COMS[portIndex]);
                                            }
                                        }
                                        else
                                        {
                                            sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                            sCOMSError.sCRCErrorFlag = true;
                                            errorLogWrite("|adc| Command Error -> 0x" + esnQueryBytes[2].ToString("X"), COMS[portIndex]);
                                        }
                                    }
                                    else
                                    {
                                        sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                        sCOMSError.sCRCErrorFlag = true;
                                        errorLogWrite("|adc| ESN Invalid Error -> 0x" + esnQueryBytes[2].ToString("X"), COMS[portIndex]);
                                    }
                                    Thread.Sleep(100);
                                    Array.Clear(RXBuffer, 0, RXBuffer.Length);
                                    messageReceived = false;
                                }
                            }

                            // A row is added only if no step set the error flag. The version
                            // column is built from the device type, and the ESN, port name and
                            // baud rate fill the other columns.
                            if (!sCOMSError.sCRCErrorFlag)
                            {
                                // The default text joins the four numbers with no separator.
                                // Example: TI 1.2 with ARM 3.4 shows as "1234".
                                ListViewItem esnConfigLVitem = new ListViewItem(new[] { myESNVariable.ToString(), (TI_FW_Ver_Major.ToString() + TI_FW_Ver_Minor.ToString() + ARM_FW_Ver_Major.ToString() + ARM_FW_Ver_Minor.ToString()), esnSerialPort.PortName, baudRate.ToString() });
                                // A C device shows TI major and minor only, plus the release
                                // candidate when it is nonzero. Example: 2, 5 and RC 0 give "25";
                                // RC 3 gives "253".
                                if (isSmartOneCDevice == true)
                                {
                                    if (TI_FW_Ver_RC == 0)
                                    {
                                        esnConfigLVitem = new ListViewItem(new[] { myESNVariable.ToString(), (TI_FW_Ver_Major.ToString() + TI_FW_Ver_Minor.ToString()), esnSerialPort.PortName, baudRate.ToString() });
                                    }
                                    else
                                    {
                                        esnConfigLVitem = new ListViewItem(new[] { myESNVariable.ToString(), (TI_FW_Ver_Major.ToString() + TI_FW_Ver_Minor.ToString() + TI_FW_Ver_RC.ToString()), esnSerialPort.PortName, baudRate.ToString() });
                                    }
                                }
                                else if (isSmartOneSolar(receivedEsn))
                                {
                                    // Solar devices get a dotted four-part ARM version that also
                                    // uses ARM_FM_Ver_Patch and ARM_FM_Ver_Release, which this
                                    // method never resets between ports.
                                    esnConfigLVitem = new ListViewItem(new[] { myESNVariable.ToString(), (ARM_FW_Ver_Major.ToString() + "." + ARM_FW_Ver_Minor.ToString() + "." + ARM_FM_Ver_Patch.ToString() + "." + ARM_FM_Ver_Release.ToString()), esnSerialPort.PortName, baudRate.ToString() });
                                }
                                listViewAdd(esnConfigLVitem);
                                // progressExec falls by 3 per added row and is held at a minimum
                                // of 1.
                                progressExec -= 3;
                                if (progressExec <= 0)
                                {
                                    progressExec = 1;
                                }
                                // counter counts rows added across both passes. A zero here at the
                                // end selects the "No connected SMARTONEs found" message.
                                counter++;
                                logWrite.generalLogWriting("ListViewItem 7877| " + myESNVariable + " :: " + TI_FW_Ver_Major + "." + TI_FW_Ver_Minor + "." + TI_FW_Ver_RC + " - " + esnSerialPort.PortName + " -- " + baudRate);
                                progressBarIncrement(3, (int)progressScale);
                            }
                            else
                            {
                                progressBarIncrement(1, (int)progressScale);
                            }
                        }
                    } //end 1 try
                    catch (Exception excptn)
                    {
                        // Any exception in the port's sequence is recorded like a protocol
                        // failure, including a read timeout, an open failure or a busy port. The
                        // port name is appended, the flag is set and progress advances by 1.
                        sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                        sCOMSError.sCRCErrorFlag = true;
                        errorLogWrite("|7915| Exception -> " + excptn.Message, COMS[portIndex]);
                        progressBarIncrement(1, (int)progressScale);
                    } //end 1 exception
                    finally
                    {
                        // The finally block always runs: it drops DTR, closes the port and clears
                        // RXBuffer. Resetting messageReceived here is what lets the next port's
                        // receive loop run at all.
                        esnSerialPort.DtrEnable = false;
                        if (esnSerialPort.IsOpen)
                        {
                            esnSerialPort.Close();
                        }
                        Array.Clear(RXBuffer, 0, RXBuffer.Length);
                        messageReceived = false;
                    } //end 1 finally

                    if (_shouldStop)
                    {
                        talkToDeviceEnable(true);
                        progressBarValue(0);
                        return;
                    }  //end shouldstop

                    // A successful port is replaced by the marker, sorted and trimmed off, so COMS
                    // keeps only ports not yet read. portIndex and x step back to match. Example:
                    // [COM3, COM4, COM5] with every port succeeding visits COM3, then COM4, then
                    // COM5, each at index 0, and the loop ends with COMS empty. This assumes the
                    // comparer sorts the marker last.
                    if (!sCOMSError.sCRCErrorFlag)
                    {
                        if (COMS.Length != 0)
                        {
                            COMS[portIndex] = "DDDDDDD";
                            Array.Sort(COMS, StringLogicalComparer.Default);
                            Array.Resize(ref COMS, COMS.Length - 1);
                            portIndex--;
                        }
                        // On the first success, x is 0 and is not decremented, so pingCtr stays
                        // one higher than the remaining count; as traced above, the loop still
                        // visits each remaining port.
                        if (x > 0)
                        {
                            x--;
                            pingCtr--;
                        }
                    }
                    sCOMSError.sCRCErrorFlag = false;
                    portIndex++;
                }
            }

            // From here, isCRCError tells whether any port recorded an error in the main pass;
            // only then does the retry pass run.
            bool isCRCError = false;
            // Array.Clear sets every entry to null but keeps the length, so COMS keeps the size it
            // had after successful ports were removed. The error entries are then written from
            // index 0, and any slots left over stay null.
            Array.Clear(COMS, 0, COMS.Length);

            //take any com ports with esn errors
            j = 0;
            foreach (string port in sCOMSError.sErrorCOMsArray)
            {
                if (port != null)
                {
                    COMS[j] = port;
                    isCRCError = true;
                    j++;
                }
            }
            sCOMSError.setArraySize(COMS.Length);
            // The error list is sorted so that the same port recorded more than once sits next to
            // itself, matching the neighbour-based duplicate check inside the retry loop.
            Array.Sort(COMS, StringLogicalComparer.Default);
            if (_shouldStop)
            {
                talkToDeviceEnable(true);
                progressBarValue(0);
                return;
            }

            if (isCRCError)  //if esn found errors
            {
                isCRCError = false;
                // Each retry probes the ports still in COMS. COMS is not rebuilt between retries,
                // so ports that succeed are removed and the rest are tried again. New failures
                // keep being appended to sErrorCOMsArray after the earlier entries.
                for (int retry = 0; retry < esnRetry; retry++)  //loop esn retries
                {
                    if (_shouldStop)
                    {
                        talkToDeviceEnable(true);
                        progressBarValue(0);
                        return;
                    }  //end shouldstop

                    j = 0;
                    // Only neighbouring equal entries are nulled, so a port recorded twice in a
                    // row leaves a null gap. That gap matters at the end, where copying stops at
                    // the first null.
                    for (; j < sCOMSError.sErrorCOMsArray.Length; j++)  //remove duplicates
                    {
                        if (j > 0)
                        {
                            if (sCOMSError.sErrorCOMsArray[j] == sCOMSError.sErrorCOMsArray[j - 1])
                            {
                                sCOMSError.sErrorCOMsArray[j] = null;
                            }
                        }
                    }

                    // Only an empty COMS skips a retry round. A round whose ports all succeeded
                    // leaves COMS empty, so later rounds only check for cancellation.
                    if (COMS.Length != 0)
                    {
                        Thread.Sleep(500);

                        x = 0;
                        portIndex = 0;
                        receivedEsn = 0;
                        rxIndex = 0;
                        rxDataLength = 0;
                        messageReceived = false;
                        // x, portIndex and the receive state are reset per round, and pingCtr
                        // takes the current COMS length, so each round starts at the first
                        // remaining port.
                        pingCtr = COMS.Length;
                        using (SerialPort esnSerialPort = new SerialPort(COMS[portIndex], baudRate, Parity.None, 8, StopBits.One))
                        {
                            for (; x < pingCtr; x++)
                            {   //begin serialport.open
                                esnSerialPort.DtrEnable = false;
                                TI_FW_Ver_RC = ARM_FW_Ver_Major = ARM_FW_Ver_Minor = 0;
                                sCOMSError.sCRCErrorFlag = false;
                                try
                                {
                                    // Closing is guarded on IsOpen being false here, so it takes
                                    // effect only on an already closed port. In practice the
                                    // finally block of the previous iteration is what leaves the
                                    // port closed before PortName is changed.
                                    if (!esnSerialPort.IsOpen)
                                    {
                                        esnSerialPort.Close();
                                    }
                                    if (COMS.Length != 0)
                                    {
                                        if (portIndex < COMS.Length)
                                        {
                                            esnSerialPort.PortName = COMS[portIndex];

                                            if (_shouldStop)
                                            {
                                                talkToDeviceEnable(true);
                                                progressBarValue(0);
                                                return;
                                            }  //end shouldstop
                                            esnSerialPort.DtrEnable = true;
                                            esnSerialPort.Open();
                                            Thread.Sleep(1500);
                                            rxIndex = 0;
                                            // The retry sends the full ESN frame without the
                                            // single-byte prefix and without the 500 ms pause.
                                            // Waiting 1.5 s after Open is the only delay before
                                            // it.
                                            esnSerialPort.Write(esnQueryBytes, 0, esnQueryBytes[1]);
                                            esnSerialPort.ReadTimeout = 3000;
                                            while (!messageReceived)
                                            {
                                                esnSerialPort.Read(RXBuffer, rxIndex++, 1);
                                                if (RXBuffer[0] == 0xAA)
                                                {
                                                    if (rxIndex >= 2)
                                                    {
                                                        if (rxIndex == 2)
                                                        {
                                                            rxDataLength = RXBuffer[1] - 5;
                                                        }
                                                        if (rxDataLength > 45)
                                                        {
                                                            rxIndex = 0;
                                                            messageReceived = true;
                                                        }
                                                        else if (RXBuffer[1] > 0 && rxIndex >= RXBuffer[1])
                                                        {
                                                            rxIndex = 0;
                                                            messageReceived = true;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    rxIndex = 0;
                                                }
                                            }
                                            // The retry reply checks match the main pass: a 9-byte
                                            // length, a passing CRC and an echoed command byte.
                                            // The log text here shows the received byte 2, where
                                            // the main pass logs the sent command byte.
                                            if (RXBuffer[1] == 9)
                                            {
                                                if (CRCFunctions.Check16CRC(RXBuffer))
                                                {
                                                    if (RXBuffer[2] != esnQueryBytes[2])
                                                    {
                                                        sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                                        sCOMSError.sCRCErrorFlag = true;
                                                        errorLogWrite("Response Error -> 0x" + RXBuffer[2].ToString("X"), COMS[portIndex]);
                                                    }
                                                }
                                                else
                                                {
                                                    sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                                    sCOMSError.sCRCErrorFlag = true;
                                                    errorLogWrite("CRC Error -> 0x" + RXBuffer[2].ToString("X"), COMS[portIndex]);
                                                }
                                            }
                                            else
                                            {
                                                sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                                errorLogWrite("|ESN| Command Error ---> 0x" + RXBuffer[2].ToString("X"), COMS[portIndex]);
                                                sCOMSError.sCRCErrorFlag = true;
                                            }

                                            if (_shouldStop)
                                            {
                                                talkToDeviceEnable(true);
                                                progressBarValue(0);
                                                return;
                                            }  //end shouldstop
                                            if (!sCOMSError.sCRCErrorFlag)
                                            {
                                                // Unlike the main pass, the ESN is decoded only
                                                // after the checks passed, and the buffer is cleared
                                                // right away, before the firmware query.
                                                receivedEsn = Convert.ToUInt32((RXBuffer[3] << 24) + (RXBuffer[4] << 16) + (RXBuffer[5] << 8) + RXBuffer[6]);
                                                Array.Clear(RXBuffer, 0, RXBuffer.Length);
                                                if ((receivedEsn > 0) && (receivedEsn <= 0x1fffffff))
                                                {
                                                    myESNVariable = receivedEsn;

                                                    messageReceived = false;
                                                    Thread.Sleep(1000);
                                                    esnSerialPort.ReadTimeout = 3000;
                                                    rxIndex = 0;
                                                    esnSerialPort.Write(firmwareQueryBytes, 0, firmwareQueryBytes[1]);
                                                    while (!messageReceived)
                                                    {
                                                        esnSerialPort.Read(RXBuffer, rxIndex++, 1);

                                                        if (RXBuffer[0] == 0xAA)
                                                        {
                                                            if (rxIndex >= 2)
                                                            {
                                                                if (rxIndex == 2)
                                                                {
                                                                    rxDataLength = RXBuffer[1] - 5;
                                                                }
                                                                if (rxDataLength > 45)
                                                                {
                                                                    rxIndex = 0;
                                                                    messageReceived = true;
                                                                }
                                                                else if (RXBuffer[1] > 0 && rxIndex >= RXBuffer[1])
                                                                {
                                                                    rxIndex = 0;
                                                                    messageReceived = true;
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            rxIndex = 0;
                                                        }
                                                    }
                                                    // Here the firmware reply, not the ESN reply, is
                                                    // hex-logged in the engineering build.
                                                    string[] hexByteStrings = new string[18];
                                                    for (int y2 = 0; y2 < 8; y2++)
                                                    {
                                                        hexByteStrings[y2] = RXBuffer[y2].ToString("X2");
                                                    }
                                                    if (engrVersion)
                                                    {
                                                        logWrite.generalLogWriting("|8178| FW " + hexByteStrings[0] + hexByteStrings[1] + hexByteStrings[2] + hexByteStrings[3] + hexByteStrings[4] + hexByteStrings[5] + hexByteStrings[6] + hexByteStrings[7]);
                                                    }

                                                    // The firmware reply lengths and fields are handled
                                                    // exactly as in the main pass, so a change to one
                                                    // layout has to be made in both passes.
                                                    if (RXBuffer[1] == 11)
                                                    {
                                                        setFirmwareVersionForSmartOneSolar(RXBuffer, firmwareQueryBytes, ref sOErrorCtr, COMS, portIndex);
                                                    }
                                                    else if (RXBuffer[1] == 9)
                                                    {
                                                        if (CRCFunctions.Check16CRC(RXBuffer))
                                                        {
                                                            if (RXBuffer[2] != firmwareQueryBytes[2])
                                                            {
                                                                sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                                                sCOMSError.sCRCErrorFlag = true;
                                                                errorLogWrite("Response Error -> 0x" + RXBuffer[2].ToString("X"), COMS[portIndex]);
                                                            }
                                                            else if (RXBuffer[3] != 0 && RXBuffer[5] != 0)
                                                            {
                                                                TI_FW_Ver_Major = RXBuffer[3];
                                                                TI_FW_Ver_Minor = RXBuffer[4];
                                                                ARM_FW_Ver_Major = RXBuffer[5];
                                                                ARM_FW_Ver_Minor = RXBuffer[6];
                                                            }
                                                        }
                                                        else
                                                        {
                                                            sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                                            sCOMSError.sCRCErrorFlag = true;
                                                            errorLogWrite("CRC Error -> 0x" + RXBuffer[2].ToString("X"), COMS[portIndex]);
                                                        }
                                                    }
                                                    else if (RXBuffer[1] == 8)
                                                    {
                                                        if (CRCFunctions.Check16CRC(RXBuffer))
                                                        {
                                                            if (RXBuffer[2] != firmwareQueryBytes[2])
                                                            {
                                                                sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                                                sCOMSError.sCRCErrorFlag = true;
                                                                errorLogWrite("|FW8| Response Error -> 0x" + firmwareQueryBytes[2].ToString("X"), COMS[portIndex]);
                                                            }
                                                            else if (RXBuffer[3] != 0)
                                                            {
                                                                TI_FW_Ver_Major = RXBuffer[3];
                                                                TI_FW_Ver_Minor = RXBuffer[4];
                                                                TI_FW_Ver_RC = RXBuffer[5];
                                                            }
                                                        }
                                                        else
                                                        {
                                                            sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                                            sCOMSError.sCRCErrorFlag = true;
                                                            errorLogWrite("||FW| CRC Error -> 0x" + firmwareQueryBytes[2].ToString("X"), COMS[portIndex]);
                                                        }
                                                    }
                                                    else if (RXBuffer[1] == 7)
                                                    {
                                                        if (CRCFunctions.Check16CRC(RXBuffer))
                                                        {
                                                            if (RXBuffer[2] != firmwareQueryBytes[2])
                                                            {
                                                                sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                                                sCOMSError.sCRCErrorFlag = true;
                                                                errorLogWrite("|FW8| Response Error -> 0x" + firmwareQueryBytes[2].ToString("X"), COMS[portIndex]);
                                                            }
                                                            else if (RXBuffer[3] != 0)
                                                            {
                                                                TI_FW_Ver_Major = RXBuffer[3];
                                                                TI_FW_Ver_Minor = RXBuffer[4];
                                                                TI_FW_Ver_RC = 0;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                                            sCOMSError.sCRCErrorFlag = true;
                                                            errorLogWrite("||FW| CRC Error -> 0x" + firmwareQueryBytes[2].ToString("X"), COMS[portIndex]);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                                        sCOMSError.sCRCErrorFlag = true;
                                                        errorLogWrite("/FW/ Command Error x-> 0x" + RXBuffer[2].ToString("X"), COMS[portIndex]);
                                                    }
                                                }
                                                else
                                                {
                                                    sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                                    sCOMSError.sCRCErrorFlag = true;
                                                    errorLogWrite("/FW/ ESN Invalid Error -> 0x" + RXBuffer[2].ToString("X"), COMS[portIndex]);
                                                }
                                                Thread.Sleep(100);
                                                Array.Clear(RXBuffer, 0, RXBuffer.Length);
                                                messageReceived = false;
                                            }

                                            // The hardware step repeats the main-pass logic. The
                                            // retry pass sends no ADC query, so a device is listed
                                            // after the hardware step even if isSmartOneSolar
                                            // rejects its ESN.
                                            if (!sCOMSError.sCRCErrorFlag)
                                            {
                                                Array.Clear(RXBuffer, 0, RXBuffer.Length);
                                                if ((receivedEsn > 0) && (receivedEsn <= 0x1fffffff))
                                                {
                                                    myESNVariable = receivedEsn;

                                                    messageReceived = false;
                                                    Thread.Sleep(1000);
                                                    esnSerialPort.ReadTimeout = 3000;
                                                    rxIndex = 0;
                                                    esnSerialPort.Write(hardwareQueryBytes, 0, hardwareQueryBytes[1]);
                                                    while (!messageReceived)
                                                    {
                                                        esnSerialPort.Read(RXBuffer, rxIndex++, 1);

                                                        if (RXBuffer[0] == 0xAA)
                                                        {
                                                            if (rxIndex >= 2)
                                                            {
                                                                if (rxIndex == 2)
                                                                {
                                                                    rxDataLength = RXBuffer[1] - 5;
                                                                }
                                                                if (rxDataLength > 45)
                                                                {
                                                                    rxIndex = 0;
                                                                    messageReceived = true;
                                                                }
                                                                else if (RXBuffer[1] > 0 && rxIndex >= RXBuffer[1])
                                                                {
                                                                    rxIndex = 0;
                                                                    messageReceived = true;
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            rxIndex = 0;
                                                        }
                                                    }
                                                    if (RXBuffer[1] == 6)
                                                    {
                                                        if (CRCFunctions.Check16CRC(RXBuffer))
                                                        {
                                                            if (RXBuffer[2] != hardwareQueryBytes[2])
                                                            {
                                                                sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                                                sCOMSError.sCRCErrorFlag = true;
                                                                errorLogWrite("|HW| Response Error -> 0x" + hardwareQueryBytes[2].ToString("X"), COMS[portIndex]);
                                                            }
                                                            else if (RXBuffer[3] != 0)
                                                            {
                                                                HW_Version = RXBuffer[3];
                                                                if (HW_Version == 3)
                                                                {
                                                                    isSmartOneCDevice = true;
                                                                    _areAnySmartOneC = true;
                                                                    logWrite.generalLogWriting("SmartOneC Detected");
                                                                    if (isAuthenticatedForGPS)
                                                                    {
                                                                        this.Invoke((Action)(() => this.groupBox3.Enabled = true));
                                                                    }
                                                                }
                                                                else if (HW_Version == 4)
                                                                {
                                                                    logWrite.generalLogWriting("SmartOneSolar Detected");
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                                            sCOMSError.sCRCErrorFlag = true;
                                                            errorLogWrite("|HW| CRC Error -> 0x" + hardwareQueryBytes[2].ToString("X"), COMS[portIndex]);
                                                        }
                                                    }
                                                    else if (RXBuffer[1] == 5)
                                                    {
                                                        // A 5-byte hardware reply again falls back to
                                                        // isSmartOneC(myESNVariable) for classification. It
                                                        // is not treated as a failure.
                                                        HW_Version = 0;
                                                        isSmartOneCDevice = isSmartOneC(myESNVariable);
                                                        if (!isSmartOneCDevice)
                                                        {
                                                            _areAnySmartOneB = true;
                                                            logWrite.generalLogWriting("|8380|B " + _areAnySmartOneB);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                                        sCOMSError.sCRCErrorFlag = true;
                                                        errorLogWrite("|HW| Command Error -> 0x" + esnQueryBytes[2].ToString("X"), COMS[portIndex]);
                                                    }
                                                }
                                                else
                                                {
                                                    sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                                    sCOMSError.sCRCErrorFlag = true;
                                                    errorLogWrite("|HW| ESN Invalid Error -> 0x" + esnQueryBytes[2].ToString("X"), COMS[portIndex]);
                                                }
                                                Thread.Sleep(100);
                                                Array.Clear(RXBuffer, 0, RXBuffer.Length);
                                                messageReceived = false;
                                            }

                                            // Rows built in the retry pass use the same
                                            // version-column rules as the main pass. The log line
                                            // differs by device type.
                                            if (!sCOMSError.sCRCErrorFlag)
                                            {
                                                ListViewItem esnConfigLVitem = new ListViewItem
                                                    (new[] { myESNVariable.ToString(), (TI_FW_Ver_Major.ToString() + TI_FW_Ver_Minor.ToString() + ARM_FW_Ver_Major.ToString() + ARM_FW_Ver_Minor.ToString()), esnSerialPort.PortName, baudRate.ToString() });
                                                if (isSmartOneCDevice == true)
                                                {
                                                    if (TI_FW_Ver_RC == 0)
                                                    {
                                                        esnConfigLVitem = new ListViewItem
                                                            (new[] { myESNVariable.ToString(), (TI_FW_Ver_Major.ToString() + TI_FW_Ver_Minor.ToString()), esnSerialPort.PortName, baudRate.ToString() });
                                                    }
                                                    else
                                                    {
                                                        esnConfigLVitem = new ListViewItem
                                                            (new[] { myESNVariable.ToString(), (TI_FW_Ver_Major.ToString() + TI_FW_Ver_Minor.ToString() + TI_FW_Ver_RC.ToString()), esnSerialPort.PortName, baudRate.ToString() });
                                                    }
                                                }
                                                else if (isSmartOneSolar(receivedEsn))
                                                {
                                                    esnConfigLVitem = new ListViewItem
                                                          (new[] { myESNVariable.ToString(), (ARM_FW_Ver_Major.ToString() + "." + ARM_FW_Ver_Minor.ToString() + "." + ARM_FM_Ver_Patch.ToString() + "." + ARM_FM_Ver_Release.ToString()), esnSerialPort.PortName, baudRate.ToString() });
                                                }
                                                listViewAdd(esnConfigLVitem);
                                                progressExec -= 3;
                                                if (progressExec <= 0)
                                                {
                                                    progressExec = 1;
                                                }
                                                counter++;
                                                if (isSmartOneCDevice)
                                                {
                                                    logWrite.generalLogWriting("ListViewItem C| " + myESNVariable + " :: " + TI_FW_Ver_Major + "." + TI_FW_Ver_Minor + "." + TI_FW_Ver_RC + " - " + esnSerialPort.PortName + " -- " + baudRate);
                                                }
                                                else
                                                {
                                                    logWrite.generalLogWriting("ListViewItem B| " + myESNVariable + " :: " + TI_FW_Ver_Major + "." + TI_FW_Ver_Minor + ARM_FW_Ver_Major + ARM_FW_Ver_Minor + " - " + esnSerialPort.PortName + " -- " + baudRate);
                                                }
                                            }
                                            // Every port visited in range adds 1 here, before the
                                            // success or failure increment below. A successful
                                            // retry therefore adds 4 units and a failed one 2.
                                            progressBarIncrement(1, (int)progressScale);
                                        }
                                        else
                                        {
                                            // When portIndex has run past the shrunken COMS, the
                                            // flag is set so the removal block below does not
                                            // shift indices or shrink COMS for a port that was
                                            // never probed.
                                            sCOMSError.sCRCErrorFlag = true;
                                        }
                                    } //end com.length !=0 
                                } //end 2 try
                                catch (Exception excptn)
                                {
                                    // Unlike the main pass, the catch adds no progress here; the
                                    // failure branch below adds the single unit instead.
                                    sCOMSError.sErrorCOMsArray[sOErrorCtr++] = (COMS[portIndex]);
                                    sCOMSError.sCRCErrorFlag = true;
                                    errorLogWrite("|7896| Exception -> " + excptn.Message, COMS[portIndex]);
                                } //end 2 exception cltr
                                finally
                                {
                                    if (esnSerialPort.IsOpen)
                                    {
                                        esnSerialPort.Close();
                                    }
                                    Array.Clear(RXBuffer, 0, RXBuffer.Length);
                                    messageReceived = false;
                                } //end 2 finally

                                if (_shouldStop)
                                {
                                    talkToDeviceEnable(true);
                                    progressBarValue(0);
                                    return;
                                }  //end shouldstop

                                // Successful retry ports are removed with the same marker, sort
                                // and trim steps as in the main pass, so later rounds skip them.
                                if (!sCOMSError.sCRCErrorFlag)
                                {
                                    if (COMS.Length != 0)
                                    {
                                        COMS[portIndex] = "DDDDDDD";
                                        Array.Sort(COMS, StringLogicalComparer.Default);
                                        Array.Resize(ref COMS, COMS.Length - 1);
                                        portIndex--;
                                    }
                                    if (x > 0)
                                    {
                                        x--;
                                        pingCtr--;
                                    }
                                    Array.Sort(COMS, StringLogicalComparer.Default);
                                    progressBarIncrement(3, (int)progressScale);
                                }
                                else
                                {
                                    progressBarIncrement(1, (int)progressScale);
                                }

                                sCOMSError.sCRCErrorFlag = false;
                                portIndex++;
                            }  //end serialport.open
                        } //end using
                    }
                }
            }
            // The bar is set to 10000 once both passes finish and before the summary. The value
            // drops back to 0 at the end of the method.
            progressBarValue(10000);
            this.vibrationSettingsButton.Hide();
            if (_shouldStop)
            {
                talkToDeviceEnable(true);
                progressBarValue(0);
                return;
            }
            int z = 0;
            // The copy stops at the first null in sErrorCOMsArray, so a null gap left by the
            // duplicate check hides every error recorded after it from this copy.
            Array.Clear(sCOMSError.copyErrorCOMsArray, 0, sCOMSError.copyErrorCOMsArray.Length);
            while (sCOMSError.sErrorCOMsArray[z] != null)
            { 
                sCOMSError.copyErrorCOMsArray[z] = sCOMSError.sErrorCOMsArray[z];
                z++;
            }
            isCRCError = false;
            // isCRCError ends up true if any port ever recorded an error in either pass, even one
            // that succeeded in a later retry, because successes do not remove entries.
            foreach (string port in sCOMSError.copyErrorCOMsArray)
            {
                if (port != null)
                {
                    isCRCError = true;
                }
            }
            if (_shouldStop)
            {
                talkToDeviceEnable(true);
                progressBarValue(0);
                return;
            }  //end shouldstop
            // The summary messages appear only when some error was recorded. With no rows at all
            // the user gets the "No connected SMARTONEs found" text. With some rows, the hint
            // about matching counts is shown only when showConfirmation is true.
            if (isCRCError)
            {
                if (counter == 0)
                {
                    logWrite.generalLogWriting("|8007| counter " + counter);
                    displayMessage("No connected SMARTONEs found.\nPlease confirm that at least one\nSMARTONE is connected and try again.", "Info");
                }
                else if (showConfirmation)
                {
                    displayMessage("If number of SMARTONEs connected\ndoes not match number of ESNs\nlisted, please try again.", "Info");
                }
            }
            // On normal completion the progress bar is zeroed, the Bluetooth and serial radio
            // buttons are enabled, and talk-to-device is enabled again. The cancellation exits
            // enable only talk-to-device and zero the bar.
            progressBarValue(0);
            setConnectByBluetoothRadioButton(true);
            setConnectBySerialRadioButton(true);
            talkToDeviceEnable(true);
        }
    }
}
