/*
 * Lets the user pick one unit from a list of pending units and run a firmware update on it over a
 * serial port or Bluetooth, showing progress reported from a worker thread. The constructor
 * subscribes four handlers to each of two static event sources and fills the pending list. The
 * Upload Firmware button checks the selection and starts a worker thread for the transport chosen
 * on the parent form. The worker reports back through those events, and every handler re-invokes
 * itself on the UI thread before touching controls. A success report moves the matching row to the
 * programmed list, an error report resets the bar and re-enables the button, and closing the form
 * removes all eight subscriptions.
 */
using SMARTONEB.Bluetooth.Events.UIEvents;
using SMARTONEB.Bluetooth.Utils;
using System;
using System.Threading;
using System.Windows.Forms;

namespace SMARTONEB
{
    public class dfuProgrammingDialog : Form1
    {
        /// <summary>
        /// Owner form, read only in the click handler to find which transport radio button is
        /// checked.
        /// </summary>
        private geminiConfigToolForm parentForm;
        /// <summary>
        /// Holds the worker started for a Bluetooth upload; each click on that path replaces it
        /// with a new thread.
        /// </summary>
        private Thread bluetoothScanThread;
        private Thread serialDFUThread;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label unitsToProgramLabel;
        private System.Windows.Forms.ListView preFirmwareESNListView;
        private System.Windows.Forms.ColumnHeader ESNColumnHeader;
        private System.Windows.Forms.ColumnHeader TIFWVersionColumnHeader;
        private System.Windows.Forms.ColumnHeader COMSColumnHeader;
        private System.Windows.Forms.ListView programmedListView;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.Label unitsProgrammedLabel;
        private System.Windows.Forms.ProgressBar programmingProgressBar;
        private System.Windows.Forms.Button programButton;
        private System.Windows.Forms.Label statusText;
        /// <summary>
        /// Signatures used to re-enter the matching method through Invoke when a worker thread
        /// raises an event.
        /// </summary>
        delegate void SetIntCallback2(int incrementValue, int maximum);
        delegate void SetDeviceCallback2(string esn);
        delegate void DelegateText(string statusText);
        delegate void ErrorDialogBoxCallback2(string errorText);



        /// <summary>
        /// esns must hold ListViewItem objects; the foreach casts each element, so any other type
        /// throws InvalidCastException. The handlers attach to static events and stay attached
        /// until OnFormClosed removes them.
        /// </summary>
        public dfuProgrammingDialog(geminiConfigToolForm parentForm, System.Collections.ArrayList esns)
        {
            this.parentForm = parentForm;
            InitializeComponent();
            BGDongleDFUUtil.updateProgressBarEvent 
                += new ProgressBarUpdatedEvent(updateProgressBar);
            BGDongleDFUUtil.statusTextUpdateEvent 
                += new StatusTextUpdateEvent(updateStatusText);
            BGDongleDFUUtil.updateProgrammerListViewEvent 
                += new UpdateProgrammerListViewEvent(updateListViewItem);
            BGDongleDFUUtil.errorDialogEvent
                += new ErrorDialogEvent(showErrorDialogBox);

            SerialDFUUtil.updateProgressBarEvent
                += new Bluetooth.Events.UIEvents.ProgressBarUpdatedEvent(updateProgressBar);
            SerialDFUUtil.statusTextUpdateEvent
                += new Bluetooth.Events.UIEvents.StatusTextUpdateEvent(updateStatusText);
            SerialDFUUtil.updateProgrammerListViewEvent
                += new Bluetooth.Events.UIEvents.UpdateProgrammerListViewEvent(updateListViewItem);
            SerialDFUUtil.errorDialogEvent
                += new Bluetooth.Events.UIEvents.ErrorDialogEvent(showErrorDialogBox);


            foreach(ListViewItem esn in esns)
            {
                preFirmwareESNListView.Items.Add(esn);
            }
        }

        private void updateProgressBar(object sender, ProgressBarUpdatedEventArgs e)
        {
            progressBarIncrement(e.increment, e.total);
        }

        /// <summary>
        /// Only switches the bar between animated and solid: a nonzero incrementValue leaves it as
        /// a marquee stepping every 30 ms, zero turns it back to blocks, and maximum is only
        /// logged. For example, the Bluetooth start calls it with (1, 1), which starts the marquee.
        /// </summary>
        private void progressBarIncrement(int incrementValue, int maximum)
        {

            Console.WriteLine("Maximum: " + maximum + ", increment value: " + incrementValue);
            // When called from a worker thread, this re-enters on the UI thread with the same
            // increment and maximum.
            if (this.programmingProgressBar.InvokeRequired)
            {
                SetIntCallback2 b = new SetIntCallback2(progressBarIncrement);
                this.Invoke(b, new object[] { incrementValue, maximum });
            }
            else
            {
                // Marquee is set first and then overridden, so a zero report ends the animation.
                programmingProgressBar.Style = ProgressBarStyle.Marquee;
                programmingProgressBar.MarqueeAnimationSpeed = 30;
                if (incrementValue == 0)
                {
                    programmingProgressBar.Style = ProgressBarStyle.Blocks;
                    
                }
            }
        }

        private void updateStatusText(object sender, StatusTextUpdateEventArgs e)
        {
            updateText(e.statusText);
        }

        /// <summary>
        /// Re-enters on the UI thread through Invoke when called from a worker, then sets the
        /// label.
        /// </summary>
        private void updateText(string text)
        {
            if (this.statusText.InvokeRequired)
            {
                var d = new DelegateText(updateText);
                Invoke(d, new object[] { text });
            }
            else
            {
                statusText.Text = text;
            }
        }

        /// <summary>
        /// Requires exactly one selected row; an empty list, no selection or several selections
        /// each show a message and return without starting anything.
        /// </summary>
        private void programButton_Click(object sender, EventArgs e)
        {
            if(preFirmwareESNListView.Items.Count == 0)
            {
                MessageBox.Show("An error occurred. Please try again.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if(preFirmwareESNListView.SelectedItems.Count == 0)
            {
                MessageBox.Show("You have not selected any ESN in the list. Please select and try again.", "Error", MessageBoxButtons.OK);
                return;
            }

            if(preFirmwareESNListView.SelectedItems.Count > 1)
            {
                MessageBox.Show("You have selected more than one ESN. Please select one and try again.", "Error", MessageBoxButtons.OK);
                return;
            }

            // Column 0 holds the ESN and column 2 the COM port, so each row needs at least three
            // subitems or the indexer throws.
            var esn = preFirmwareESNListView.SelectedItems[0].SubItems[0].Text;
            var comPort = preFirmwareESNListView.SelectedItems[0].SubItems[2].Text;

            Console.WriteLine("Selected ESN is: " + esn);

            // Disabled before the thread starts so a second click cannot launch a second upload; a
            // success report re-enables it when rows remain, and an error report always does.
            programButton.Enabled = false;
            // Serial is checked first; if neither radio button is checked, no thread starts.
            if (parentForm.getSerialPortRadioButton().Checked)
            {
                // esn and comPort are locals captured by the lambda, so the worker gets the values
                // read here.
                serialDFUThread = new Thread(() => SerialDFUUtil.StartDFUProcess(esn, comPort));
                serialDFUThread.Start();
            }
            else if(parentForm.getBluetoothRadioButton().Checked)
            {
                // This runs on the UI thread, so the label is set directly.
                statusText.Text = "Starting Bluetooth DFU on " + esn;
                progressBarIncrement(1, 1);
                bluetoothScanThread = new Thread(() => BGDongleDFUUtil.startDFUProcess(esn));
                bluetoothScanThread.Start();
            }
        }

        private void updateListViewItem(object sender, UpdateProgrammerListViewEventArgs e)
        {
            updateListViewItem(e.esn);
        }

        /// <summary>
        /// Marshals to the UI thread, then moves the first pending row whose ToString() contains
        /// esn into the programmed list.
        /// </summary>
        private void updateListViewItem(string esn)
        {

            if (this.programmedListView.InvokeRequired || this.preFirmwareESNListView.InvokeRequired)
            {
                SetDeviceCallback2 b = new SetDeviceCallback2(updateListViewItem);
                this.Invoke(b, new object[] { esn });
            }
            else
            {
                if (preFirmwareESNListView.Items.Count > 0)
                {
                    for (int i = 0; i < preFirmwareESNListView.Items.Count; i++)
                    {
                        string listItem = preFirmwareESNListView.Items[i].SubItems[1].ToString();
                        // ListViewItem.ToString() includes the item's text, and Contains is a
                        // substring match, so an esn that is part of a longer ESN also matches
                        // that row; an empty esn matches the first row.
                        if (preFirmwareESNListView.Items[i].ToString().Contains(esn))
                        {
                            Console.WriteLine("ListItem: " + listItem);
                            // Subitem 1 is the FW Ver column, which the programmed list shows as
                            // its second column.
                            preFirmwareESNListView.Items[i].SubItems[1].Text = "UPDATED";
                            ListViewItem item = preFirmwareESNListView.Items[i];
                            // Removing shifts later indexes down; the break right after stops the
                            // loop before it reads a shifted index.
                            preFirmwareESNListView.Items.RemoveAt(i);
                            preFirmwareESNListView.Refresh();

                            // The button stays disabled once the last pending row has moved.
                            if (preFirmwareESNListView.Items.Count > 0)
                            {
                                programButton.Enabled = true;

                            }
                           
                            programmedListView.Items.Add(item);

                            programmedListView.Refresh();

                            // Zeroing Value and Maximum empties the bar for the next upload.
                            programmingProgressBar.Value = 0;
                            programmingProgressBar.Maximum = 0;
                            break;
                        }
                    }

                    // Sleeps on the UI thread while the worker waits in Invoke.
                    Thread.Sleep(25);
                }
            }
        }



        private void showErrorDialogBox(object sender, ErrorDialogEventArgs e)
        {
            showErrorDialogView(e.errorText);
        }

        /// <summary>
        /// Invoke is synchronous, so the worker that raised the error stays blocked until the user
        /// closes the message box. Before the box shows, the button is re-enabled and the bar and
        /// status are cleared, so another upload can be tried.
        /// </summary>
        private void showErrorDialogView(string errorText)
        {
            if (this.programButton.InvokeRequired || this.preFirmwareESNListView.InvokeRequired || this.programmedListView.InvokeRequired)
            {
                ErrorDialogBoxCallback2 b = new ErrorDialogBoxCallback2(showErrorDialogView);
                this.Invoke(b, new object[] { errorText });
            }
            else
            {
                programButton.Enabled = true;
                programmingProgressBar.Value = 0;
                programmingProgressBar.Maximum = 0;
                statusText.Text = "";
                MessageBox.Show(errorText, "Error", MessageBoxButtons.OK);
            }
        }

        private void preFirmwareESNListView_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {

        }

        /// <summary>
        /// Attached to Load in InitializeComponent; it does nothing.
        /// </summary>
        private void dfuProgrammingDialog_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Removal works with fresh delegate instances because delegates compare equal when their
        /// target and method match.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The events are static: a closed dialog stops listening, so the next dialog's upload
            // does not run this one's handlers.
            BGDongleDFUUtil.updateProgressBarEvent -= new ProgressBarUpdatedEvent(updateProgressBar);
            BGDongleDFUUtil.statusTextUpdateEvent -= new StatusTextUpdateEvent(updateStatusText);
            BGDongleDFUUtil.updateProgrammerListViewEvent -= new UpdateProgrammerListViewEvent(updateListViewItem);
            BGDongleDFUUtil.errorDialogEvent -= new ErrorDialogEvent(showErrorDialogBox);
            SerialDFUUtil.updateProgressBarEvent -= new ProgressBarUpdatedEvent(updateProgressBar);
            SerialDFUUtil.statusTextUpdateEvent -= new StatusTextUpdateEvent(updateStatusText);
            SerialDFUUtil.updateProgrammerListViewEvent -= new UpdateProgrammerListViewEvent(updateListViewItem);
            SerialDFUUtil.errorDialogEvent -= new ErrorDialogEvent(showErrorDialogBox);
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Disposes the designer-created components, then lets the base form dispose its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.unitsToProgramLabel = new System.Windows.Forms.Label();
            this.preFirmwareESNListView = new System.Windows.Forms.ListView();
            this.ESNColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.TIFWVersionColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.COMSColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.programmedListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.unitsProgrammedLabel = new System.Windows.Forms.Label();
            this.programmingProgressBar = new System.Windows.Forms.ProgressBar();
            this.programButton = new System.Windows.Forms.Button();
            this.statusText = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // unitsToProgramLabel
            // 
            this.unitsToProgramLabel.AutoSize = true;
            this.unitsToProgramLabel.Location = new System.Drawing.Point(12, 9);
            this.unitsToProgramLabel.Name = "unitsToProgramLabel";
            this.unitsToProgramLabel.Size = new System.Drawing.Size(89, 13);
            this.unitsToProgramLabel.TabIndex = 4;
            this.unitsToProgramLabel.Text = "Units To Program";
            // 
            // preFirmwareESNListView
            // 
            this.preFirmwareESNListView.AutoArrange = false;
            this.preFirmwareESNListView.BackColor = System.Drawing.Color.White;
            this.preFirmwareESNListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ESNColumnHeader,
            this.TIFWVersionColumnHeader,
            this.COMSColumnHeader});
            this.preFirmwareESNListView.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.preFirmwareESNListView.ForeColor = System.Drawing.Color.Black;
            this.preFirmwareESNListView.FullRowSelect = true;
            this.preFirmwareESNListView.GridLines = true;
            this.preFirmwareESNListView.Location = new System.Drawing.Point(12, 34);
            this.preFirmwareESNListView.Name = "preFirmwareESNListView";
            this.preFirmwareESNListView.Size = new System.Drawing.Size(251, 123);
            this.preFirmwareESNListView.TabIndex = 5;
            this.preFirmwareESNListView.UseCompatibleStateImageBehavior = false;
            this.preFirmwareESNListView.View = System.Windows.Forms.View.Details;
            // 
            // ESNColumnHeader
            // 
            this.ESNColumnHeader.Text = "ESN";
            this.ESNColumnHeader.Width = 126;
            // 
            // TIFWVersionColumnHeader
            // 
            this.TIFWVersionColumnHeader.Text = "FW Ver";
            this.TIFWVersionColumnHeader.Width = 79;
            // 
            // COMSColumnHeader
            // 
            this.COMSColumnHeader.Text = "COM";
            // 
            // programmedListView
            // 
            this.programmedListView.AutoArrange = false;
            this.programmedListView.BackColor = System.Drawing.Color.White;
            this.programmedListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.programmedListView.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.programmedListView.ForeColor = System.Drawing.Color.Black;
            this.programmedListView.FullRowSelect = true;
            this.programmedListView.GridLines = true;
            this.programmedListView.Location = new System.Drawing.Point(288, 34);
            this.programmedListView.MultiSelect = false;
            this.programmedListView.Name = "programmedListView";
            this.programmedListView.Size = new System.Drawing.Size(172, 123);
            this.programmedListView.TabIndex = 6;
            this.programmedListView.UseCompatibleStateImageBehavior = false;
            this.programmedListView.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "ESN";
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "FW Ver";
            this.columnHeader2.Width = 75;
            // 
            // unitsProgrammedLabel
            // 
            this.unitsProgrammedLabel.AutoSize = true;
            this.unitsProgrammedLabel.Location = new System.Drawing.Point(285, 9);
            this.unitsProgrammedLabel.Name = "unitsProgrammedLabel";
            this.unitsProgrammedLabel.Size = new System.Drawing.Size(93, 13);
            this.unitsProgrammedLabel.TabIndex = 7;
            this.unitsProgrammedLabel.Text = "Units Programmed";
            // 
            // programmingProgressBar
            // 
            this.programmingProgressBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.programmingProgressBar.ForeColor = System.Drawing.Color.RoyalBlue;
            this.programmingProgressBar.Location = new System.Drawing.Point(0, 197);
            this.programmingProgressBar.Maximum = 10000;
            this.programmingProgressBar.Name = "programmingProgressBar";
            this.programmingProgressBar.Size = new System.Drawing.Size(472, 12);
            this.programmingProgressBar.TabIndex = 8;
            // 
            // programButton
            // 
            this.programButton.FlatAppearance.BorderSize = 0;
            this.programButton.Location = new System.Drawing.Point(344, 163);
            this.programButton.Name = "programButton";
            this.programButton.Size = new System.Drawing.Size(116, 23);
            this.programButton.TabIndex = 11;
            this.programButton.Text = "Upload Firmware";
            this.programButton.UseVisualStyleBackColor = true;
            this.programButton.Click += new System.EventHandler(this.programButton_Click);
            // 
            // statusText
            // 
            this.statusText.AutoSize = true;
            this.statusText.Location = new System.Drawing.Point(12, 172);
            this.statusText.Name = "statusText";
            this.statusText.Size = new System.Drawing.Size(0, 13);
            this.statusText.TabIndex = 12;
            // 
            // dfuProgrammingDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(472, 209);
            this.Controls.Add(this.statusText);
            this.Controls.Add(this.programButton);
            this.Controls.Add(this.programmingProgressBar);
            this.Controls.Add(this.unitsProgrammedLabel);
            this.Controls.Add(this.programmedListView);
            this.Controls.Add(this.preFirmwareESNListView);
            this.Controls.Add(this.unitsToProgramLabel);
            this.Name = "dfuProgrammingDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DFU Programmer";
            this.Load += new System.EventHandler(this.dfuProgrammingDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
