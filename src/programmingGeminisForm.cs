using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using SMARTONEB.Bluetooth.Events.UIEvents;
using SMARTONEB.Serial;

namespace SMARTONEB
{
    /// <summary>
    /// Programs every listed unit, one after another, with the frames ProgrammingData holds, shows
    /// a result per unit and appends a line per programmed unit to the programming history.
    /// </summary>
    public partial class programmingGeminisForm : Form
    {
        private geminiConfigToolForm parentForm;
        private global::Bluetooth.BluetoothCommand bluetoothCommand;
        private delegate void SetRowCallback(string esn, string result);

        public programmingGeminisForm(geminiConfigToolForm parent)
        {
            InitializeComponent();
            parentForm = parent;
        }

        /// <summary>
        /// Starts on Shown, not Load: Mono raises Load while the form's window is still being made,
        /// and until then Invoke runs a worker's call on the worker itself.
        /// </summary>
        private void programmingGeminisForm_Shown(object sender, EventArgs e)
        {
            // Rows: ESN, firmware, port, result.
            foreach (ListViewItem item in ProgrammingData.Get().pLVIA)
            {
                unitsListView.Items.Add(new ListViewItem(new string[] { item.SubItems[0].Text, item.SubItems[1].Text, item.SubItems[2].Text, "Waiting" }));
            }
            new Thread(programUnits).Start();
        }

        /// <summary>
        /// 0 SmartOne B, 1 SmartOne C, 2 SmartOne Solar, by the main window's ESN ranges.
        /// </summary>
        private int family(uint esn)
        {
            return parentForm.isSmartOneSolar(esn) ? 2 : (parentForm.isSmartOneC(esn) ? 1 : 0);
        }

        /// <summary>
        /// The frames a unit of a family takes, in the order they are written: B units the
        /// vibration motion block, C and Solar units the accelerometer one; only Solar reads speed
        /// and heading and the power/pin flags back; the position-check count is a SmartOne C
        /// setting and has no Bluetooth acknowledgement, so it goes over the cable only.
        /// </summary>
        private List<byte[]> framesFor(int unitFamily, bool overCable)
        {
            List<byte[]> frames = new List<byte[]> { ProgrammingData.GetOpCfg(), (unitFamily == 0) ? ProgrammingData.GetMotCfg() : ProgrammingData.GetMotCfgC(),
                                                     ProgrammingData.GetAccumCountCfg(), ProgrammingData.GetAccConfig() };
            if (unitFamily == 2)
            {
                frames.Add(ProgrammingData.GetSpeedAndHeadingConfig());
                frames.Add(ProgrammingData.GetPowerOnOffConfig());
            }
            if (unitFamily == 1 && overCable)
            {
                frames.Add(ProgrammingData.GetUserConfigurationPositionCheck());
            }
            return frames;
        }

        private void programUnits()
        {
            bool overCable = !parentForm.getBluetoothRadioButton().Checked;
            // The units of a family take the same frames. Over Bluetooth each family gets one
            // programConfiguration call, whose scan also steps the bar once a second.
            SortedDictionary<int, List<UInt32>> groups = new SortedDictionary<int, List<UInt32>>();
            int total = 0;
            foreach (ListViewItem item in ProgrammingData.Get().pLVIA)
            {
                UInt32 esn = Convert.ToUInt32(item.SubItems[0].Text);
                if (!groups.ContainsKey(family(esn)))
                {
                    groups.Add(family(esn), new List<UInt32>());
                    total += overCable ? 0 : global::Bluetooth.BluetoothCommand.ScanIntervalInSeconds;
                }
                groups[family(esn)].Add(esn);
                total += framesFor(family(esn), overCable).Count;
            }
            Invoke(new MethodInvoker(delegate { programmingProgressBar.Maximum = total; }));

            if (overCable)
            {
                foreach (ListViewItem item in ProgrammingData.Get().pLVIA)
                {
                    setRow(item.SubItems[0].Text, "Programming...");
                    setRow(item.SubItems[0].Text, programBySerial(item));
                }
            }
            else
            {
                bluetoothCommand = global::Bluetooth.BluetoothCommand.getInstance();
                bluetoothCommand.deviceProgrammedEvent += deviceProgrammed;
                bluetoothCommand.configurationSavedEvent += configurationSaved;
                bluetoothCommand.updateSaveConfigProgressBarEvent += saveConfigProgress;
                bluetoothCommand.errorOccurredEvent += bluetoothError;
                foreach (int key in groups.Keys)
                {
                    foreach (UInt32 esn in groups[key])
                    {
                        setRow(esn.ToString(), "Programming...");
                    }
                    bluetoothCommand.programConfiguration(groups[key], new global::Bluetooth.ConfigurationBytes(framesFor(key, false)));
                }
                bluetoothCommand.deviceProgrammedEvent -= deviceProgrammed;
                bluetoothCommand.configurationSavedEvent -= configurationSaved;
                bluetoothCommand.updateSaveConfigProgressBarEvent -= saveConfigProgress;
                bluetoothCommand.errorOccurredEvent -= bluetoothError;
            }
            ProgrammingStatus.SetProgrammingStatus(true);
            Invoke(new MethodInvoker(delegate { statusLabel.Text = "Done"; closeButton.Enabled = true; }));
        }

        /// <summary>
        /// Writes each frame to the unit's port and reads its acknowledgement; a unit that no
        /// longer answers with its ESN on its port is not written.
        /// </summary>
        private string programBySerial(ListViewItem item)
        {
            string esn = item.SubItems[0].Text;
            string port = item.SubItems[2].Text;
            try
            {
                if (!parentForm.isEsnStillConnected(Convert.ToInt32(esn), port))
                {
                    return "Failed";
                }
                foreach (byte[] frame in framesFor(family(Convert.ToUInt32(esn)), true))
                {
                    if (SerialUtil.runSerialCommand(frame, port, 4, 2000, "Writing 0x" + frame[2].ToString("X2") + " Configuration", false) == null)
                    {
                        GeneralLogWrite.getInstance().generalLogWriting("Unable to Program: " + esn + " via Serial");
                        return "Failed";
                    }
                    step();
                }
                GeneralLogWrite.getInstance().generalLogWriting("Successfully Programmed: " + esn + " via Serial");
                writeHistory(item);
                return "Programmed";
            }
            catch (Exception ex)
            {
                return "Failed: " + ex.Message;
            }
        }

        /// <summary>
        /// One line per programmed unit: ESN, date, time, firmware, port and the configuration as
        /// the hex of a 0xAC configuration-file record built from the frames written.
        /// </summary>
        private void writeHistory(ListViewItem item)
        {
            byte[] record = new byte[98];
            record[0] = 0xAC;
            Array.Copy(ProgrammingData.GetOpCfg(), 3, record, 1, 36);
            Array.Copy(ProgrammingData.GetMotCfg(), 3, record, 37, 17);
            Array.Copy(ProgrammingData.GetMotCfgC(), 3, record, 54, 17);
            Array.Copy(ProgrammingData.GetAccumCountCfg(), 3, record, 71, 17);
            Array.Copy(ProgrammingData.GetAccConfig(), 3, record, 88, 4);
            record[92] = ProgrammingData.GetSpeedAndHeadingConfig()[3];
            record[93] = ProgrammingData.GetPowerOnOffConfig()[3];
            record[94] = ProgrammingData.GetUserConfigurationPositionCheck()[3];
            uint crc = CRCFunctions.CalcCRC24(record, 95);
            record[95] = Convert.ToByte(crc & 0xff);
            record[96] = Convert.ToByte((crc >> 8) & 0xff);
            record[97] = Convert.ToByte((crc >> 16) & 0xff);
            System.IO.File.AppendAllText("C:/Taltevia/Files/History.thist2", item.SubItems[0].Text + "," + DateTime.Now.ToShortDateString() + "," + DateTime.Now.ToString("HH:mm:ss") + ","
                                         + item.SubItems[1].Text + "," + item.SubItems[2].Text + "," + BitConverter.ToString(record).Replace("-", "") + Environment.NewLine);
        }

        private void deviceProgrammed(object sender, DeviceSuccessfullyProgrammedEventEventArgs e)
        {
            foreach (ListViewItem item in ProgrammingData.Get().pLVIA)
            {
                if (item.SubItems[0].Text == e.esn.ToString())
                {
                    writeHistory(item);
                }
            }
            setRow(e.esn.ToString(), "Programmed");
        }

        /// <summary>
        /// Raised when a programConfiguration call ends: its units not reported programmed failed.
        /// </summary>
        private void configurationSaved(object sender)
        {
            Invoke(new MethodInvoker(delegate
            {
                foreach (ListViewItem row in unitsListView.Items)
                {
                    if (row.SubItems[3].Text == "Programming...")
                    {
                        row.SubItems[3].Text = "Failed";
                    }
                }
            }));
        }

        private void saveConfigProgress(object sender, SaveConfigProgressBarUpdatedEventArgs e)
        {
            step();
        }

        private void bluetoothError(object sender, BluetoothCommandErrorEventArgs e)
        {
            Invoke(new MethodInvoker(delegate { statusLabel.Text = e.errorMsg; }));
        }

        private void setRow(string esn, string result)
        {
            if (unitsListView.InvokeRequired)
            {
                Invoke(new SetRowCallback(setRow), new object[] { esn, result });
                return;
            }
            foreach (ListViewItem row in unitsListView.Items)
            {
                if (row.SubItems[0].Text == esn)
                {
                    row.SubItems[3].Text = result;
                    statusLabel.Text = esn + ": " + result;
                }
            }
        }

        private void step()
        {
            Invoke(new MethodInvoker(delegate { programmingProgressBar.PerformStep(); }));
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
