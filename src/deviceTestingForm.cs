using System;
using System.Threading;
using System.Windows.Forms;
using SMARTONEB.Bluetooth.Events.UIEvents;

namespace SMARTONEB
{
    /// <summary>
    /// Lists the units handed in and tests whether each one still answers with its ESN and
    /// firmware, marking its row passed or failed.
    /// </summary>
    public partial class deviceTestingForm : Form
    {
        private geminiConfigToolForm parentForm;
        private global::Bluetooth.BluetoothCommand bluetoothCommand;
        private delegate void SetRowCallback(string esn, string result);

        public deviceTestingForm(ListViewItem[] items, geminiConfigToolForm parent)
        {
            InitializeComponent();
            parentForm = parent;
            // Rows: ESN, firmware, port, result. The items belong to the main window's list, so
            // their texts are copied.
            foreach (ListViewItem item in items)
            {
                unitsListView.Items.Add(new ListViewItem(new string[] { item.SubItems[0].Text, item.SubItems[1].Text, item.SubItems[2].Text, "" }));
            }
        }

        private void testButton_Click(object sender, EventArgs e)
        {
            testButton.Enabled = false;
            closeButton.Enabled = false;
            foreach (ListViewItem row in unitsListView.Items)
            {
                row.SubItems[3].Text = "Testing...";
            }
            new Thread(testUnits).Start();
        }

        private void testUnits()
        {
            if (parentForm.getBluetoothRadioButton().Checked)
            {
                // detectDevice connects to each unit it hears, asks for its ESN and firmware and
                // reports each unit that answered.
                bluetoothCommand = global::Bluetooth.BluetoothCommand.getInstance();
                bluetoothCommand.deviceDetectedEvent += deviceDetected;
                bluetoothCommand.errorOccurredEvent += bluetoothError;
                bluetoothCommand.detectDevice();
                bluetoothCommand.deviceDetectedEvent -= deviceDetected;
                bluetoothCommand.errorOccurredEvent -= bluetoothError;
            }
            else
            {
                foreach (ListViewItem row in unitsListView.Items)
                {
                    string esn = "", port = "";
                    Invoke(new MethodInvoker(delegate { esn = row.SubItems[0].Text; port = row.SubItems[2].Text; }));
                    bool answered = false;
                    try
                    {
                        answered = parentForm.isEsnStillConnected(Convert.ToInt32(esn), port);
                    }
                    catch (Exception)
                    {
                        // No reply to the ESN query.
                    }
                    setRow(esn, answered ? "Passed" : "Failed");
                }
            }
            Invoke(new MethodInvoker(delegate
            {
                foreach (ListViewItem row in unitsListView.Items)
                {
                    if (row.SubItems[3].Text != "Passed")
                    {
                        row.SubItems[3].Text = "Failed";
                    }
                }
                testButton.Enabled = true;
                closeButton.Enabled = true;
            }));
        }

        /// <summary>
        /// The firmware stays "?" when the unit was reached but did not answer the query.
        /// </summary>
        private void deviceDetected(object sender, DeviceDetectedEventArgs e)
        {
            if (e.item.SubItems[1].Text != "?")
            {
                setRow(e.item.SubItems[0].Text, "Passed");
            }
        }

        private void bluetoothError(object sender, BluetoothCommandErrorEventArgs e)
        {
            BeginInvoke(new MethodInvoker(delegate { MessageBox.Show(e.errorMsg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error); }));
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
                }
            }
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
