/*
 * Handles the form's password unlocks, the mutual exclusion between beaconing and AirFinder
 * connectivity, firmware-version parsing, Bluetooth event wiring and framed serial reads. The two
 * OK handlers compare the dialog's textBox against fixed strings and set isAuthenticated or
 * isAuthenticatedForGPS, which the menu-click handlers check before opening a dialog again. The
 * two connectivity checkbox handlers set each other's Checked state, so each one can re-enter the
 * other. subscribeBluetoothEvent and unsubscribeBluetoothEvent share the isListeningBluetoothEvent
 * flag. readComPort blocks until it has a whole frame that starts with 0xAA, or until it rejects
 * the frame's length byte.
 */
using System;
using System.Management;
using System.Windows.Forms;
using Bluetooth;
using SMARTONEB.Bluetooth.Events.UIEvents;
using System.Xml.Schema;
using System.IO.Ports;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Windows.Forms.VisualStyles;

namespace SMARTONEB
{
    public partial class geminiConfigToolForm : Form
    {
        private void okButtonAirFinder_Click(object sender, EventArgs e)
        {
            string correctPwd = "76278663";
            // String.Equals here is an exact, case-sensitive ordinal match, so any surrounding
            // whitespace in the text box fails authentication.
            if (textBox.Text.Equals(correctPwd))
            {
                isAuthenticated = true;
                this.labelAirfinder.Visible = true;
                this.checkboxAirFinder.Visible = true;
                this.checkboxAirFinder.Enabled = true;
                // Disabling the menu item keeps the unlock dialog from being reached again once
                // the AirFinder controls are shown.
                this.airFinderConfigurationToolStripMenuItem.Enabled = false;
                MessageBox.Show("By selecting this feature, the SmartOne Solar device programmed with AirFinder functionality may be enabled. If enabled, the SmartOne Solar device will act as an AirFinder tag when in the presence of an AirFinder network. This capability will affect battery usage, so the user needs to be aware of that fact. Also, additional charges may be incurred by selecting the AirFinder functionality; check with your VAR or Renledex RSM.", "Authentication Success.");
            }
            else
            {
                isAuthenticated = false;
                MessageBox.Show("Please enter the correct password and try again.", "Authentication Failed.");
            }
        }
        private void OkButtonForContinousGPS(object sender, EventArgs e)
        {
            string correctPwd = "76278477";
            // Evaluated before the password check, so isSmartOneC runs on every OK press, whether
            // or not the password matches.
            bool isSmartOneCThisDevice = isSmartOneC(myESNVariable);
            if (textBox.Text.Equals(correctPwd))
            {
                MessageBox.Show("By selecting this feature, the SmartOne C device will be programmed with functionality to enable/disable Continuous GPS mode. ", "Activation Success");
                isAuthenticatedForGPS = true;
                this.groupBox3.Enabled = true;
                this.groupBox3.Visible = true;
                this.labelContinousGps.Visible = true;
                this.checkBoxContinousGPSMode.Visible = true;
                this.continousGPSMode.Enabled = false;
                // On a non-matching device the GPS controls are still made visible and
                // isAuthenticatedForGPS stays true, but the group box is left disabled, so its
                // controls can be seen but not changed.
                if (!isSmartOneCThisDevice)
                {
                    this.groupBox3.Enabled = false;
                }
            }
            else
            {
                isAuthenticatedForGPS = false;
                MessageBox.Show("Please enter the correct password and try again.", "Activation Failed");
            }
        }
        private void cancelButtonAirFinder_Click(object sender, EventArgs e)
        {
        }
        private void cancelButtonContinousGPSMode_Click(object sender, EventArgs e)
        {
        }
        private void groupBox1_Enter(object sender, EventArgs e)
        {

        }
        private void airFinderConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog only opens while isAuthenticated is false, so after a successful unlock
            // this menu click does nothing.
            if (isAuthenticated == false)
            {
                string value = "Enter Password Here...";
                ShowInputDialog(ref value);
            }
        }
        private void continousGPSMode_click(object sender, EventArgs e)
        {
            if (isAuthenticatedForGPS == false)
            {
                string value = "Enter Password Here...";
                ShowInputDialogForGPS(ref value);
            }
        }
        private void checkBoxBeaconingEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxBeaconingEnabled.Checked == true)
            {
                // Enabled is cleared before Checked, and setting Checked to false raises
                // checkboxAirFinder_CheckedChanged if it was checked. That nested call sets
                // checkBoxBeaconingEnabled.Enabled back to true, which leaves beaconing usable.
                this.checkboxAirFinder.Enabled = false;
                this.checkboxAirFinder.Checked = false;
                this.currentConnectivityOperationOnBeaconing = ConnectivityType.BeaconingOn;
                this.currentConnectivityOperationOnAirfinder = ConnectivityType.AirFinderOff;
            }
            else
            {
                this.checkboxAirFinder.Enabled = true;
                this.currentConnectivityOperationOnBeaconing = ConnectivityType.BeaconingOff;
            }
            // Only the AirFinder state is logged, even though this handler changes the beaconing
            // state.
            logWrite.generalLogWriting("Current Connectivity Status: " + currentConnectivityOperationOnAirfinder);
        }
        private void checkboxAirFinder_CheckedChanged(object sender, EventArgs e)
        {
            if (checkboxAirFinder.Checked)
            {
                // Checked is cleared before Enabled on purpose. The nested
                // checkBoxBeaconingEnabled_CheckedChanged call re-enables checkboxAirFinder and
                // sets BeaconingOff, and the next line then disables the beaconing checkbox, with
                // no nested call left to undo it.
                this.checkBoxBeaconingEnabled.Checked = false;
                this.checkBoxBeaconingEnabled.Enabled = false;
                this.currentConnectivityOperationOnAirfinder = ConnectivityType.AirFinderOn;
                this.currentConnectivityOperationOnBeaconing = ConnectivityType.BeaconingOff;
            }
            else
            {
                this.checkBoxBeaconingEnabled.Enabled = true;
                this.currentConnectivityOperationOnAirfinder = ConnectivityType.AirFinderOff;
            }
            logWrite.generalLogWriting("Current Connectivity Status: " + currentConnectivityOperationOnAirfinder);
        }
        public void checkBoxContinousGPSMode_CheckedChanged(object sender, EventArgs e)
        {
            // The warning is informational only. The box stays checked after OK, and unchecking
            // shows nothing.
            if (this.checkBoxContinousGPSMode.Checked == true)
            {
                MessageBox.Show("Enabling this feature will cause the SmartOneC GPS to remain powered on continuously. This feature must be used with the device on line power, or the SmartOneC battery life will be severely impacted."
                    , "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        private void COL_RelAreaGroupBox_Enter(object sender, EventArgs e)
        {

        }
        private void SOVSecsLabel_Click(object sender, EventArgs e)
        {

        }
        private void InsideCOLCheckRateLabel_Click(object sender, EventArgs e)
        {

        }
        private void LabelAirfinder_Click(object sender, EventArgs e)
        {

        }
        private void LabelContinousGps_Click(object sender, EventArgs e)
        {

        }
        private void LabelAirfinder_Click_1(object sender, EventArgs e)
        {

        }
        private void Label4_Click(object sender, EventArgs e)
        {

        }
        private void InMotionOutsideDaysLAbel_Click(object sender, EventArgs e)
        {

        }

        private void welcome_Click(object sender, EventArgs e)
        {

            this.displayMessage(this.mixedProductAlertTextWelcome, "Mixed Products Welcome", this.LEFTJ);
        }

        private void setFirmwareVersionForSmartOneSolar(byte[] rxBuffer, byte[] queryFWMessage, ref byte thisErrorCOMsArrayIndex, String[] COMSArray, int COMSIndex)
        {
            // A reply counts only if its 16-bit CRC checks and byte 2 echoes the command byte of
            // queryFWMessage. Bytes 3 to 8 then hold the two TI and four ARM version bytes, so
            // rxBuffer needs at least nine bytes.
            if (CRCFunctions.Check16CRC(rxBuffer) && rxBuffer[2] == queryFWMessage[2])
            {
                TI_FW_Ver_Major = rxBuffer[3];
                TI_FW_Ver_Minor = rxBuffer[4];
                ARM_FW_Ver_Major = rxBuffer[5];
                ARM_FW_Ver_Minor = rxBuffer[6];
                ARM_FM_Ver_Patch = rxBuffer[7];
                ARM_FM_Ver_Release = rxBuffer[8];
            }
            else
            {
                // The port name is stored at the caller's error index, and the post-increment
                // moves that index forward through the ref parameter. Each CRC failure therefore
                // takes the next slot in sErrorCOMsArray.
                sCOMSError.sErrorCOMsArray[thisErrorCOMsArrayIndex++] = COMSArray[COMSIndex];
                sCOMSError.sCRCErrorFlag = true;
                errorLogWrite("|FW| CRC Error -> 0x" + queryFWMessage[2].ToString("X"), COMSArray[COMSIndex]);
            }
        }
        /*Cancel Bluetooth device scan*/
        private void cancelBluetoothScan()
        {
            // Nothing happens unless a scan thread exists and is still running. The thread is
            // aborted first, and then the dongle is told to stop scanning and its COM port is
            // closed.
            if (bluetoothScanThread != null && bluetoothScanThread.IsAlive)
            {
                bluetoothScanThread.Abort();
                bluetoothCommand.stopScanning();
                bluetoothCommand.closeDongleComPort();
            }
        }
                    /*Event handler*/
        private void subscribeBluetoothEvent()
        {
            // The flag blocks a second registration. In C#, adding the same handler twice makes
            // each event call it twice.
            if (isListeningBluetoothEvent)
                return;

            bluetoothCommand.deviceDetectionCompletedEvent += deviceDetectionCompleted;
            bluetoothCommand.deviceDetectedEvent += addDevice;
            bluetoothCommand.scanCanceledEvent += cancelScan;
            bluetoothCommand.updateProgressBarEvent += updateProgressBar;
            bluetoothCommand.configurationReadEvent += updateConfiguration;
            bluetoothCommand.messageSentEvent += updateQueryStateResponse;
            bluetoothCommand.errorOccurredEvent += showBluetoothError;

            isListeningBluetoothEvent = true;
        }

        private void unsubscribeBluetoothEvent()
        {
            // Mirrors the subscribe guard, so calling this twice, or before any subscribe, removes
            // nothing.
            if (!isListeningBluetoothEvent)
                return;

            bluetoothCommand.deviceDetectionCompletedEvent -= deviceDetectionCompleted;
            bluetoothCommand.deviceDetectedEvent -= addDevice;
            bluetoothCommand.scanCanceledEvent -= cancelScan;
            bluetoothCommand.updateProgressBarEvent -= updateProgressBar;
            bluetoothCommand.configurationReadEvent -= updateConfiguration;
            bluetoothCommand.messageSentEvent -= updateQueryStateResponse;
            bluetoothCommand.errorOccurredEvent -= showBluetoothError;

            isListeningBluetoothEvent = false;
        }

        private byte[] readComPort(System.IO.Ports.SerialPort readConfigSerialPort)
        {
            // Fifty bytes is the largest frame accepted. A length byte of 50 gives dataLength 45,
            // which passes the check and fills indices 0 to 49.
            byte[] buffer = new byte[50];

            // i is both the next write index and the count of bytes read into the current frame.
            byte i = 0;
            int dataLength = 0;
            bool found = false;

            while (found == false)
            {
                readConfigSerialPort.BaseStream.Read(buffer, i++, 1);
                // Only buffer[0] is tested, so bytes are discarded one at a time until a 0xAA
                // lands at index 0. After that, every further byte is accepted as part of the
                // frame.
                if (buffer[0] == 0xAA)  //is this the start of a response?
                {
                    if (i >= 2)
                    {
                        // Computed once, right after the length byte. For example, length 12 gives
                        // dataLength 7, and the loop ends once 12 bytes are in.
                        if (i == 2)   //got length, just set max size to track byte
                        {
                            // The length byte counts the whole frame, including the 0xAA marker
                            // and the length byte itself.
                            dataLength = buffer[1] - 5;
                        }
                        // A length above 50 would overrun the buffer, and a length of 0 never
                        // completes a frame, so reading stops here.
                        if (dataLength > 45 || buffer[1] == 0)
                        {
                            i = 0;
                            found = true;  //give up - look like a bad length value.
                        }
                        else if ((buffer[1] > 0) && (i >= buffer[1]))
                        {
                            i = 0;
                            found = true;   //made it all the way.
                        }
                    }
                }// block to look for start
                else
                {
                    // Resetting to 0 makes the next read overwrite buffer[0], which searches for
                    // the start marker without shifting the buffer.
                    i = 0;         //start over
                }
            }
            // When the length is rejected, the buffer comes back holding only the bytes read so
            // far, with zeros after them.
            return buffer;
        }
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose call, not from a finalizer. The
            // base Form is disposed in both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }  
}
