/*
 * Turns the form's current settings into device programming data and lays out a flat,
 * CRC-protected buffer from the encoded configuration sections. sendConfigurationParameters pulls
 * each parameter group from the UI and adjusts the interval byte. It then packs five on/off
 * selections into one flag byte through a BitArray and passes everything to ProgrammingData,
 * followed by its update calls. updateFileWriteBuffer copies each section's Get array, skipping
 * its first three bytes, into fixed offsets of fileWriteBuffer. The dialog and tab helpers act on
 * this form's own controls.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Resources;
using System.Xml.Serialization;

namespace SMARTONEB
{
	public partial class geminiConfigToolForm : Form
	{
		private void sendConfigurationParameters()
		{
            myProgrammingInfo lcProgrammingInfo = new myProgrammingInfo();
            // These calls run before the edits below, so the edits apply to whatever these calls
            // leave in the shared parameter fields.
            retrieveOperationalConfigParameters();
            retrieveMotionCOLConfigParameters();
            retrieveAccumCountConfigParameters();
            retrieveAccelerometerConfigParameters();

            // Keeps the high nibble and forces the low nibble to 1: for example, 0x37 becomes 0x30
            // and then 0x31.
            geminiOperationalConfigParameters.Channel_Interval &= 0xF0;//(0b11110000);
            geminiOperationalConfigParameters.Channel_Interval |= 0x01;
            // Snapshot of the ESN list items. The array is sized to the current item count so
            // CopyTo fills it exactly.
            ListViewItem[] copiedItems = new ListViewItem[firmwareESNListView.Items.Count];
            firmwareESNListView.Items.CopyTo(copiedItems, 0);

            smartOneSolarSpeedAndHeadingParameter.Enabled = 0;
            if (speedAndHeadingStatus == Speed_And_Heading.Enabled)
                smartOneSolarSpeedAndHeadingParameter.Enabled = 1;

            // The flag byte is seeded from the None value, so any bit no branch below touches
            // keeps its value from this seed.
            smartOneSolarPowerOnOffParameter.Enabled = (byte)Gemini_Power_Settings.None;// as this is a Flag ( Bit ) not a enum 
            cSmartOneCUserConfiguratioparameters.NumberOfChecks = 1;//Default to 1

            // Bit positions within the flag byte. Bits 5 to 7 are never set here and keep their
            // seeded values.
            int powerOnOffBit = 0, beaconingBit = 1, input1SettingBit = 2, input2SettingBit = 3, airfinderBit = 4;
            // A BitArray built from one byte holds exactly eight bits, with bit 0 as the least
            // significant bit, which ConvertToByte requires.
            BitArray adcEnableFlagBitArray = new BitArray(new byte[] { smartOneSolarPowerOnOffParameter.Enabled });

            // Each pair of branches sets or clears one bit. A state matching neither branch leaves
            // the seeded bit unchanged.
            if (powerOnOffCurrentOperation == Power_On_Off.PowerOn)
                adcEnableFlagBitArray.Set(powerOnOffBit, true);//powerFlagBit set to true meaning powerOn
            else if (powerOnOffCurrentOperation == Power_On_Off.PowerOff)
                adcEnableFlagBitArray.Set(powerOnOffBit, false);//powerFlagBit set to false meaning powerOff

            if (currentConnectivityOperationOnBeaconing == ConnectivityType.BeaconingOn)
                adcEnableFlagBitArray.Set(beaconingBit, true);
            else if (currentConnectivityOperationOnBeaconing == ConnectivityType.BeaconingOff)
                adcEnableFlagBitArray.Set(beaconingBit, false);

            if (input1Type == Input1Type.Wet)
                adcEnableFlagBitArray.Set(input1SettingBit, true);
            else if (input1Type == Input1Type.Dry)
                adcEnableFlagBitArray.Set(input1SettingBit, false);

            if (input2Type == Input2Type.Wet)
                adcEnableFlagBitArray.Set(input2SettingBit, true);
            else if (input2Type == Input2Type.Dry)
                adcEnableFlagBitArray.Set(input2SettingBit, false);

            if (currentConnectivityOperationOnAirfinder == ConnectivityType.AirFinderOn)
                adcEnableFlagBitArray.Set(airfinderBit, true);
            else if (currentConnectivityOperationOnAirfinder == ConnectivityType.AirFinderOff)
                adcEnableFlagBitArray.Set(airfinderBit, false);

            // Example with a zero seed: PowerOn, beaconing on, input 1 Wet, input 2 Dry and
            // AirFinder off set bits 0, 1 and 2, giving 7.
            smartOneSolarPowerOnOffParameter.Enabled = ConvertToByte(adcEnableFlagBitArray);
            Console.WriteLine("SmartOnePinConfig: " + smartOneSolarPowerOnOffParameter.Enabled);

            lcProgrammingInfo.pLVIA = copiedItems;
            lcProgrammingInfo.OpParameters = geminiOperationalConfigParameters;
            lcProgrammingInfo.MotionParameters = geminiMotionCOLParameters;
            lcProgrammingInfo.s1CMotionParameters = smartOneCMotionCOLParameters;
            lcProgrammingInfo.AccumParameters = geminiAccumCountParameters;
            lcProgrammingInfo.AccelerometerParameters = smartOneCAccelerometerParameters;
            lcProgrammingInfo.SpeedAndHeadingParameter = smartOneSolarSpeedAndHeadingParameter;
            lcProgrammingInfo.PowerOnOffParameter = smartOneSolarPowerOnOffParameter;
            lcProgrammingInfo.userConfigurationParameters = cSmartOneCUserConfiguratioparameters;

            // The gathered info is stored first, and then each section's update call runs in this
            // fixed order.
            ProgrammingData.Set(lcProgrammingInfo);
            ProgrammingData.updateAccumCountConfig();
            ProgrammingData.updateOpCfg();
            ProgrammingData.updateMotCfg();
            ProgrammingData.updateMotCfgC();
            ProgrammingData.updateAccConfig();
            ProgrammingData.updateSpeedAndHeadingConfig();
            ProgrammingData.updatepowerOnOffConfig();
            ProgrammingData.updateUserConfigurationPositionCheck();
		}

        private byte ConvertToByte(BitArray bits)
        {
            // Only eight-bit arrays are accepted, because a single output byte cannot hold more or
            // fewer bits unambiguously.
            if (bits.Count != 8)
            {
                throw new ArgumentException("bits");
            }

            byte[] bytes = new byte[1];
            // CopyTo packs bit 0 into the least significant bit of bytes[0].
            bits.CopyTo(bytes, 0);
            return bytes[0];
        }


		private void showProgrammingDialog()
		{
			programmingGeminisForm dialog = new programmingGeminisForm(this);
            dialog.ShowDialog();
		}

		private void showDfuDialog(ArrayList /* of string */ esns)
		{
			dfuProgrammingDialog dialog = new dfuProgrammingDialog(this, esns);
            dialog.ShowDialog();
		}



		private void switchTab( TabPage newTab, TabPage oldTab)
		{
			int oldTabIndex = this.MineControl1.TabPages.IndexOf( oldTab );

			// Inserting at the old tab's index before removing the old tab puts the new tab in the
			// same position.
			this.MineControl1.TabPages.Insert(oldTabIndex, newTab);
			this.MineControl1.TabPages.Remove(oldTab);
		}

        private void updateFileWriteBuffer()
        {
            // Layout: byte 0 is 0xAC, bytes 1–36 op config, 37–53 motion, 54–70 S1C motion, 71–87
            // accum, 88–91 accelerometer, 92–94 single flags, and 95–97 CRC.
            fileWriteBuffer[0] = 0xAC;

            // Each copy skips the first three bytes of its source array. ConstrainedCopy throws
            // without a partial write if the source or destination is too short.
            System.Array.ConstrainedCopy(myOpConfig.Get(), 3, fileWriteBuffer, 1, 36);
            System.Array.ConstrainedCopy(myMotionConfig.Get(), 3, fileWriteBuffer, 37, 17);
            System.Array.ConstrainedCopy(myS1CMotionConfig.Get(), 3, fileWriteBuffer, 54, 17);
            System.Array.ConstrainedCopy(myAccumConfig.Get(), 3, fileWriteBuffer, 71, 17);
            System.Array.ConstrainedCopy(myAccelerometerConfig.Get(), 3, fileWriteBuffer, 88, 4);//4 temp for calib bytes
            fileWriteBuffer[92] = smartOneSolarSpeedAndHeadingParameter.Enabled;
            fileWriteBuffer[93] = smartOneSolarPowerOnOffParameter.Enabled;

            fileWriteBuffer[94] = cSmartOneCUserConfiguratioparameters.NumberOfChecks;

            // Sets or clears only bit 6 of the first op config byte (0xBF masks out 0x40). This
            // must follow the copy into index 1, or the copy would overwrite it.
            fileWriteBuffer[1] = checkBoxContinousGPSMode.Checked ? Convert.ToByte(fileWriteBuffer[1] | 0x40) : Convert.ToByte(fileWriteBuffer[1] & 0xBF);

            // With a 98-byte buffer the CRC covers bytes 0–94, then is stored least significant
            // byte first in 95–97.
            uint sectionCRC = CRCFunctions.CalcCRC24(fileWriteBuffer, Convert.ToUInt16(fileWriteBuffer.Length - 3));
            fileWriteBuffer[95] = Convert.ToByte(sectionCRC & 0xff);
            fileWriteBuffer[96] = Convert.ToByte((sectionCRC >> 8) & 0xff);
            fileWriteBuffer[97] = Convert.ToByte((sectionCRC >> 16) & 0xff);
        }
    }
}
