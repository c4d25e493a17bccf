/*
 * Runs a repeating serial query test on one unit picked from the list passed to the constructor,
 * then shows and logs each reply, either decoded or as hex. The Start handler finds the unit's COM
 * port, sends an initial ADC query and then queries 0x12 and 0x18, starts a timer, and pumps
 * messages in a loop until Stop, the time limit, the error limit or closing the window ends the
 * run. Each timer tick sends queries 0x12 and 0x18 and the ADC query. Each of these opens its own
 * port, sends a five-byte frame twice and reads one framed reply into a shared buffer. The tick
 * count, the error count and testNotDone are fields shared by the tick, the query methods and the
 * Start loop, and they are how that loop learns the run has ended.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;

namespace SMARTONEB
{
    public class Test2Form : System.Windows.Forms.Form
    {
        #region PrivateVariables

        byte ErrorCOMsArrayIndex;

        string myErrorString = "";

        bool wantToQueryADC = false;

        /// <summary>
        /// The ADC readings from the last accepted 17-byte reply, each a 16-bit value rebuilt from
        /// two reply bytes and held as a double before it is scaled for display.
        /// </summary>
        double ADC_Response_HighLoad;
        double ADC_Response_LowLoad;
        double ADC_Response_EvalTemp;
        double ADC_Response_BattThresh;
        double ADC_Response_Current;
        double ADC_Response_CurrentTemp;

        /// <summary>
        /// The byte halves of those readings, copied from RXBuffer offsets 3 to 14 in pairs with
        /// the high byte first.
        /// </summary>
        byte ADC_Response_HighLoadHigh;
        byte ADC_Response_HighLoadLow;
        byte ADC_Response_LowLoadHigh;
        byte ADC_Response_LowLoadLow;
        byte ADC_Response_CurrentHigh;
        byte ADC_Response_CurrentLow;
        byte ADC_Response_EvalTempHigh;
        byte ADC_Response_EvalTempLow;
        byte ADC_Response_BattThreshHigh;
        byte ADC_Response_BattThreshLow;
        byte ADC_Response_CurrentTempHigh;
        byte ADC_Response_CurrentTempLow;

        /// <summary>
        /// Start sets this to true. Stop clears it, and so does any query method whose finally
        /// block sees the error limit. The Start handler's message loop polls it to know when to
        /// finish.
        /// </summary>
        bool testNotDone = true;

        /// <summary>
        /// Never added to the form's Controls, so it is never shown. It serves only as a lookup
        /// table in which row i holds the ESN, firmware version and COM port name of combo box item
        /// i.
        /// </summary>
        System.Windows.Forms.ListView myFirmwareESNListView = new System.Windows.Forms.ListView();

        System.Windows.Forms.ColumnHeader ESNColumnHeader = new System.Windows.Forms.ColumnHeader();
        System.Windows.Forms.ColumnHeader TIFWVersionColumnHeader = new System.Windows.Forms.ColumnHeader();
         System.Windows.Forms.ColumnHeader COMSColumnHeader = new System.Windows.Forms.ColumnHeader();

    /// <summary>
    /// Counts finished ticks and is reset by Start. Ticks come about every 30 seconds, so
    /// timerCount / 2 is the rough number of minutes the run has lasted, and it is compared with
    /// timeoutMinutes in that unit.
    /// </summary>
    internal uint timerCount;

        /// <summary>
        /// Each query frame is five bytes: 0xAA, the frame length 5, a command byte and two
        /// trailing bytes. Writes use the length byte as the count, so the whole frame is sent. The
        /// reply must start with 0xAA, carry its own length in byte 1 and echo the command byte
        /// (0x17 here) in byte 2.
        /// </summary>
        byte[] queryADC = new byte[] { 0xAA, 0x05, 0x17, 0xE7, 0xA0 };

        /// <summary>
        /// Command 0x12. Its reply is accepted only when the length byte is 42.
        /// </summary>
        byte[] query12 = new byte[] { 0xAA, 0x05, 0x12, 0x4A, 0xF7 };

        /// <summary>
        /// Command 0x13. Its reply is accepted only when the length byte is 23.
        /// </summary>
        byte[] query13 = new byte[] { 0xAA, 0x05, 0x13, 0xC3, 0xE6 };

        /// <summary>
        /// Command 0x18. Its reply is accepted only when the length byte is 26.
        /// </summary>
        byte[] query18 = new byte[] { 0xAA, 0x05, 0x18, 0x10, 0x58 };

        /// <summary>
        /// Command 0x44. Its reply is accepted only when the length byte is 26.
        /// </summary>
        byte[] query44 = new byte[] { 0xAA, 0x05, 0x44, 0xf9, 0xC0 };

        /// <summary>
        /// Receive buffer shared by every query. The read loops stop at once when a reply's length
        /// byte is over 50, since such a reply would not fit in these 50 bytes.
        /// </summary>
        byte[] RXBuffer = new byte[50];

        /// <summary>
        /// Upper bound on test length in minutes, compared against timerCount / 2. This large
        /// default, also used for untimed runs, makes the test last until Stop in
        /// practice.
        /// </summary>
        internal uint timeoutMinutes = 0x0FFFFFFF;

        internal int my9600;
        /// <summary>
        /// The port name used by every query. Start overwrites it with the third column of the
        /// chosen unit's row, and it is compared exactly against the names Windows reports.
        /// </summary>
        internal string myCOMSTExt = "COM";
        /// <summary>
        /// Counts failed exchanges across all queries and all ticks. Each query stops the test once
        /// it reaches 3. Start resets it, so each test begins with no errors.
        /// </summary>
        internal byte errorCount;

        internal byte min;
        internal byte max;

        /// <summary>
        /// Shared log writer. Every query writes its error text and data rows through it, and Start
        /// adds a CSV header at the start of each run.
        /// </summary>
        GeneralLogWrite logWrite = GeneralLogWrite.getInstance();
        geminiConfigToolForm displayMsg = new geminiConfigToolForm();

        programmingGeminisForm programDevice = new programmingGeminisForm(null);

        internal bool AppendNow;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button startTestButton;
        private System.Windows.Forms.Button stopTestButton;
        private System.Windows.Forms.GroupBox VSTGroupBox;
        private System.Windows.Forms.RichTextBox vibOutRichTextBox;
        private System.Windows.Forms.Label minuteOfTestingLabel;
        private myNUD VST_MinutesOfTesting_NUD;
        private System.Windows.Forms.Label ttLabel;
        private System.Windows.Forms.Panel VST_MinutesOfTestingPanel;
        private System.Windows.Forms.CheckBox timedTestingCheckBox;
        private System.Windows.Forms.ComboBox SMARTONE_ComboBox;
        private System.Windows.Forms.Label smartoneLabel;
        private System.Windows.Forms.Timer vibTimer;
        private System.Windows.Forms.GroupBox sensitivityOfPreMinGroupBox;
        internal System.IO.Ports.SerialPort vibTestSerialPort;
        private System.Windows.Forms.Timer testTimer;
        private System.IO.Ports.SerialPort testSerialPort;

        #endregion PrivateVariables
        #region Component Designer generated code

        /// <summary>
        /// Adds the three columns to the hidden list and sets their captions. It must run after
        /// InitializeComponent and before the constructor fills rows, because each row carries one
        /// subitem per column.
        /// </summary>
        void Setup_Form( )
        {
            //
            // myFirmwareESNListView
            //
            this.myFirmwareESNListView.Columns.AddRange( new System.Windows.Forms.ColumnHeader[]{ ESNColumnHeader, TIFWVersionColumnHeader, COMSColumnHeader} );
            this.myFirmwareESNListView.Name = "myFirmwareESNListView";
            //
            // ESNColumnHeader
            //

            this.ESNColumnHeader.Text = "ESN";
            this.ESNColumnHeader.Width = 68;
            //
            // TIFWVersionColumnHeader
            //
            this.TIFWVersionColumnHeader.Text = "FW Ver";
            this.TIFWVersionColumnHeader.Width = 81;
            // The COM column keeps the default width. Since the list is never shown, widths and
            // captions do not affect the lookups.
            COMSColumnHeader.Text = "COM";

        }

        /// <summary>
        /// Disposing the designer container also disposes testTimer and testSerialPort, because
        /// both were created with that container in InitializeComponent.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && components != null )
            {
                components.Dispose( );
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Designer layout. The minutes panel starts disabled and the minutes selector is limited
        /// to 3 through 240, default 5, so a timed run asks for at least 3 minutes. The Start, Stop
        /// and checkbox clicks, the timer Tick, Load and an empty group-box Enter handler are wired
        /// here.
        /// </summary>
        private void InitializeComponent( )
        {
            this.components = new System.ComponentModel.Container( );
            this.VSTGroupBox = new System.Windows.Forms.GroupBox( );
            this.sensitivityOfPreMinGroupBox = new System.Windows.Forms.GroupBox( );
            this.vibOutRichTextBox = new System.Windows.Forms.RichTextBox( );
            this.SMARTONE_ComboBox = new System.Windows.Forms.ComboBox( );
            this.VST_MinutesOfTestingPanel = new System.Windows.Forms.Panel( );
            this.minuteOfTestingLabel = new System.Windows.Forms.Label( );
            this.VST_MinutesOfTesting_NUD = new myNUD( );
            this.timedTestingCheckBox = new System.Windows.Forms.CheckBox( );
            this.smartoneLabel = new System.Windows.Forms.Label( );
            this.ttLabel = new System.Windows.Forms.Label( );
            this.stopTestButton = new System.Windows.Forms.Button( );
            this.startTestButton = new System.Windows.Forms.Button( );
            this.testTimer = new System.Windows.Forms.Timer( this.components );
            this.testSerialPort = new System.IO.Ports.SerialPort( this.components );
            this.VSTGroupBox.SuspendLayout( );
            this.sensitivityOfPreMinGroupBox.SuspendLayout( );
            this.VST_MinutesOfTestingPanel.SuspendLayout( );
            ( (System.ComponentModel.ISupportInitialize)( this.VST_MinutesOfTesting_NUD ) ).BeginInit( );
            this.SuspendLayout( );
            //
            // VSTGroupBox
            //
            this.VSTGroupBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.VSTGroupBox.Controls.Add( this.sensitivityOfPreMinGroupBox );
            this.VSTGroupBox.Controls.Add( this.SMARTONE_ComboBox );
            this.VSTGroupBox.Controls.Add( this.VST_MinutesOfTestingPanel );
            this.VSTGroupBox.Controls.Add( this.timedTestingCheckBox );
            this.VSTGroupBox.Controls.Add( this.smartoneLabel );
            this.VSTGroupBox.Controls.Add( this.ttLabel );
            this.VSTGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.VSTGroupBox.Font = new System.Drawing.Font( "Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            this.VSTGroupBox.ForeColor = System.Drawing.Color.Black;
            this.VSTGroupBox.Location = new System.Drawing.Point( 12, 5 );
            this.VSTGroupBox.Name = "VSTGroupBox";
            this.VSTGroupBox.Size = new System.Drawing.Size( 601, 268 );
            this.VSTGroupBox.TabIndex = 3;
            this.VSTGroupBox.TabStop = false;
            this.VSTGroupBox.UseCompatibleTextRendering = true;
            //
            // sensitivityOfPreMinGroupBox
            //
            this.sensitivityOfPreMinGroupBox.Controls.Add( this.vibOutRichTextBox );
            this.sensitivityOfPreMinGroupBox.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            this.sensitivityOfPreMinGroupBox.Location = new System.Drawing.Point( 6, 102 );
            this.sensitivityOfPreMinGroupBox.Name = "sensitivityOfPreMinGroupBox";
            this.sensitivityOfPreMinGroupBox.Size = new System.Drawing.Size( 589, 160 );
            this.sensitivityOfPreMinGroupBox.TabIndex = 0;
            this.sensitivityOfPreMinGroupBox.TabStop = false;
            this.sensitivityOfPreMinGroupBox.Text = "Queries";
            this.sensitivityOfPreMinGroupBox.Enter += new System.EventHandler( this.sensitivityOfPreMinGroupBox_Enter );
            //
            // vibOutRichTextBox
            //
            this.vibOutRichTextBox.BackColor = System.Drawing.Color.White;
            this.vibOutRichTextBox.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            this.vibOutRichTextBox.ForeColor = System.Drawing.Color.Black;
            this.vibOutRichTextBox.Location = new System.Drawing.Point( 6, 23 );
            this.vibOutRichTextBox.MaxLength = 5000;
            this.vibOutRichTextBox.Name = "vibOutRichTextBox";
            this.vibOutRichTextBox.ReadOnly = true;
            this.vibOutRichTextBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.vibOutRichTextBox.Size = new System.Drawing.Size( 577, 131 );
            this.vibOutRichTextBox.TabIndex = 2;
            this.vibOutRichTextBox.Text = "";
            //
            // SMARTONE_ComboBox
            //
            this.SMARTONE_ComboBox.BackColor = System.Drawing.Color.White;
            this.SMARTONE_ComboBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.SMARTONE_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SMARTONE_ComboBox.Font = new System.Drawing.Font( "Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            this.SMARTONE_ComboBox.ForeColor = System.Drawing.Color.Black;
            this.SMARTONE_ComboBox.FormattingEnabled = true;
            this.SMARTONE_ComboBox.Location = new System.Drawing.Point( 24, 54 );
            this.SMARTONE_ComboBox.Name = "SMARTONE_ComboBox";
            this.SMARTONE_ComboBox.Size = new System.Drawing.Size( 112, 22 );
            this.SMARTONE_ComboBox.TabIndex = 1;
            //
            // VST_MinutesOfTestingPanel
            //
            this.VST_MinutesOfTestingPanel.Controls.Add( this.minuteOfTestingLabel );
            this.VST_MinutesOfTestingPanel.Controls.Add( this.VST_MinutesOfTesting_NUD );
            this.VST_MinutesOfTestingPanel.Enabled = false;
            this.VST_MinutesOfTestingPanel.Location = new System.Drawing.Point( 209, 54 );
            this.VST_MinutesOfTestingPanel.Name = "VST_MinutesOfTestingPanel";
            this.VST_MinutesOfTestingPanel.Size = new System.Drawing.Size( 117, 42 );
            this.VST_MinutesOfTestingPanel.TabIndex = 2;
            //
            // minuteOfTestingLabel
            //
            this.minuteOfTestingLabel.AutoSize = true;
            this.minuteOfTestingLabel.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            this.minuteOfTestingLabel.Location = new System.Drawing.Point( 11, 2 );
            this.minuteOfTestingLabel.Name = "minuteOfTestingLabel";
            this.minuteOfTestingLabel.Size = new System.Drawing.Size( 94, 13 );
            this.minuteOfTestingLabel.TabIndex = 0;
            this.minuteOfTestingLabel.Text = "Minutes of Testing";
            //
            // VST_MinutesOfTesting_NUD
            //
            this.VST_MinutesOfTesting_NUD.Cursor = System.Windows.Forms.Cursors.Hand;
            this.VST_MinutesOfTesting_NUD.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            this.VST_MinutesOfTesting_NUD.ForeColor = System.Drawing.Color.Black;
            this.VST_MinutesOfTesting_NUD.Location = new System.Drawing.Point( 53, 18 );
            this.VST_MinutesOfTesting_NUD.Maximum = new decimal( new int[] { 240, 0, 0, 0 } );
            this.VST_MinutesOfTesting_NUD.Minimum = new decimal( new int[] { 3, 0, 0, 0 } );
            this.VST_MinutesOfTesting_NUD.Name = "VST_MinutesOfTesting_NUD";
            this.VST_MinutesOfTesting_NUD.Size = new System.Drawing.Size( 49, 20 );
            this.VST_MinutesOfTesting_NUD.TabIndex = 1;
            this.VST_MinutesOfTesting_NUD.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.VST_MinutesOfTesting_NUD.Value = new decimal( new int[] { 5, 0, 0, 0 } );
            //
            // timedTestingCheckBox
            //
            this.timedTestingCheckBox.AutoSize = true;
            this.timedTestingCheckBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.timedTestingCheckBox.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            this.timedTestingCheckBox.Location = new System.Drawing.Point( 262, 27 );
            this.timedTestingCheckBox.Name = "timedTestingCheckBox";
            this.timedTestingCheckBox.Size = new System.Drawing.Size( 65, 17 );
            this.timedTestingCheckBox.TabIndex = 3;
            this.timedTestingCheckBox.Text = "Enabled";
            this.timedTestingCheckBox.UseVisualStyleBackColor = true;
            this.timedTestingCheckBox.Click += new System.EventHandler( this.timedTestingCheckBox_Click );
            //
            // smartoneLabel
            //
            this.smartoneLabel.AutoSize = true;
            this.smartoneLabel.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            this.smartoneLabel.Location = new System.Drawing.Point( 24, 28 );
            this.smartoneLabel.Name = "smartoneLabel";
            this.smartoneLabel.Size = new System.Drawing.Size( 89, 15 );
            this.smartoneLabel.TabIndex = 4;
            this.smartoneLabel.Text = "SMARTONE(s)";
            //
            // ttLabel
            //
            this.ttLabel.AutoSize = true;
            this.ttLabel.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            this.ttLabel.Location = new System.Drawing.Point( 171, 28 );
            this.ttLabel.Name = "ttLabel";
            this.ttLabel.Size = new System.Drawing.Size( 74, 13 );
            this.ttLabel.TabIndex = 5;
            this.ttLabel.Text = "Timed Testing";
            //
            // stopTestButton
            //
            this.stopTestButton.Location = new System.Drawing.Point( 312, 279 );
            this.stopTestButton.Name = "stopTestButton";
            this.stopTestButton.Size = new System.Drawing.Size( 68, 22 );
            this.stopTestButton.TabIndex = 4;
            this.stopTestButton.Text = "Stop";
            this.stopTestButton.UseVisualStyleBackColor = true;
            this.stopTestButton.Click += new System.EventHandler( this.stopTestButton_Click );
            //
            // startTestButton
            //
            this.startTestButton.Location = new System.Drawing.Point( 239, 279 );
            this.startTestButton.Name = "startTestButton";
            this.startTestButton.Size = new System.Drawing.Size( 68, 22 );
            this.startTestButton.TabIndex = 5;
            this.startTestButton.Text = "Start";
            this.startTestButton.UseVisualStyleBackColor = true;
            this.startTestButton.Click += new System.EventHandler( this.startTestButton_Click );
            //
            // testTimer
            //
            this.testTimer.Tick += new System.EventHandler( this.testTimer_Tick );
            //
            // Test2Form
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size( 619, 307 );
            this.Controls.Add( this.VSTGroupBox );
            this.Controls.Add( this.stopTestButton );
            this.Controls.Add( this.startTestButton );
            this.Name = "Test2Form";
            this.Text = "Testing Form";
            this.Load += new System.EventHandler( this.Test2Form_Load );
            this.VSTGroupBox.ResumeLayout( false );
            this.VSTGroupBox.PerformLayout( );
            this.sensitivityOfPreMinGroupBox.ResumeLayout( false );
            this.VST_MinutesOfTestingPanel.ResumeLayout( false );
            this.VST_MinutesOfTestingPanel.PerformLayout( );
            ( (System.ComponentModel.ISupportInitialize)( this.VST_MinutesOfTesting_NUD ) ).EndInit( );
            this.ResumeLayout( false );
        }

        #endregion Component Designer generated code
        #region LayoutFrom

        /// <summary>
        /// Each incoming item needs at least three subitems: ESN, firmware version and COM port
        /// name. The array must not be empty, because selecting index 0 of an empty combo box
        /// throws. Filling the list and the combo box in one loop keeps their indexes aligned,
        /// which Start depends on.
        /// </summary>
        public Test2Form( ListViewItem[] pLVIA )
        {
            //
            // Required for Windows Form Designer support
            //

            InitializeComponent( );
            Setup_Form( );

            foreach ( ListViewItem lvi in pLVIA )
            {
                // A new item is built from the subitem texts because a ListViewItem that already
                // belongs to another ListView cannot be added to this one.
                myFirmwareESNListView.Items.Add( new ListViewItem( new string[]{lvi.SubItems [ 0 ].Text,
                                                                                lvi.SubItems [ 1 ].Text,
                                                                                lvi.SubItems [ 2 ].Text} ) );

                // Only the ESN goes into the combo box. The port name is later looked up through
                // the same index in the hidden list.
                SMARTONE_ComboBox.Items.Add( lvi.SubItems [ 0 ].Text );
            }

            // Selects the first unit so that Start has a valid index even if the user never opens
            // the drop-down.
            SMARTONE_ComboBox.SelectedIndex = 0;

            //Initialize the array that tracks how many Communication errors occured
            sCOMSError.Clear(); //clears the array used for errors
            // Sized by the number of list rows, so there is one error slot per unit in the same
            // order as the list and the combo box.
            sCOMSError.setArraySize( myFirmwareESNListView.Items.Count);
        }

        #endregion LayoutFrom

        #region UserDefinedFunctions

        /// <summary>
        /// The minutes selector is editable only while timed testing is enabled.
        /// </summary>
        private void timedTestingCheckBox_Click(object sender, System.EventArgs e)
        {
            // Checked already holds the new state when Click fires, so the panel follows the
            // checkbox directly.
            if (timedTestingCheckBox.Checked)
            {
                VST_MinutesOfTestingPanel.Enabled = true;
            }
            else
            {
                VST_MinutesOfTestingPanel.Enabled = false;
            }
        }

        /// <summary>
        /// Start runs the first query set directly and then stays inside this handler. It pumps
        /// messages until Stop, the time limit, the error limit or closing the window ends the test,
        /// so the timer ticks run while this method is still on the stack.
        /// </summary>
        private void startTestButton_Click(object sender, System.EventArgs e)
        {
            ListViewItem myListViewItem = new ListViewItem();
            // Per-run state is reset before any early return, so an aborted start still leaves the
            // counters clean for the next run.
            testNotDone = true;
            errorCount = 0;

            // portDoesExist first records whether the COM port is present. Later, in the read
            // loop, it marks a complete reply frame. x is the write index into RXBuffer, and
            // dataLength comes from the reply's length byte.
            bool portDoesExist = false;
            byte x = 0;
            int dataLength = 0;

            timerCount = 0;

            // Existing output is cleared only if the user agrees. Answering No leaves the readings
            // and the controls untouched.
            if (vibOutRichTextBox.TextLength != 0)
            {   
                if (MessageBox.Show("All readings will be lost!\nClick Yes to continue. Click No to abort.", "Clear and Start Testing", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                vibOutRichTextBox.Clear( );
            
                }
                else
                {
                    return;
                } 
            }

            // With one unit, its row is selected directly. The index lookup below then selects the
            // same row again, since the combo box index is 0.
            if ( SMARTONE_ComboBox.Items.Count == 1 )
            {
                myListViewItem = myFirmwareESNListView.Items [ 0 ];
                myListViewItem.Selected = true;
            }

            // The combo index maps straight to the hidden list row. The negative check handles a
            // combo box left with no selection.
            int mLvia = SMARTONE_ComboBox.SelectedIndex;

            if ( mLvia < 0 )
            {
                MessageBox.Show( "Please Try Again", "Error" );
                return;
            }
            else
            {

                myListViewItem = myFirmwareESNListView.Items [ mLvia ];
                myListViewItem.Selected = true;
                // The third column holds the port name, such as "COM4", that every query later
                // opens.
                myCOMSTExt = myListViewItem.SubItems [ 2 ].Text;

                // Unit choice and timing mode are locked for the run and unlocked again when it
                // ends or does not start.
                SMARTONE_ComboBox.Enabled = false;
                timedTestingCheckBox.Enabled = false;
            }

            // String == is an exact, case-sensitive match, so a name Windows reports with
            // different casing counts as absent.
            foreach ( string test in SerialPort.GetPortNames( ) )
            {
                if ( test == myCOMSTExt )
                {
                    portDoesExist  = true;
                }
            }

            // Returning here unlocks the combo box and checkbox again.
            if ( portDoesExist == false )
            {
                MessageBox.Show( "Unit is no longer attached or driver\nis no longer recognized by Windows.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
                SMARTONE_ComboBox.Enabled = true;
                timedTestingCheckBox.Enabled = true;
                return;
            }

            // The first tick fires 32 seconds after the timer starts. Each tick's queries then set
            // 30 seconds for later ticks.
            testTimer.Interval = 32000;

            //Work with the time interval
            if ( timedTestingCheckBox.Checked )
            {
                // Converts the selector's decimal value, 3 to 240, to whole minutes for comparison
                // with timerCount / 2.
                timeoutMinutes = Convert.ToUInt32( VST_MinutesOfTesting_NUD.Value );
            }
            else
            {
                timeoutMinutes = 0x0FFFFFFF;
            }

            // Cancel returns without sending anything, with the controls unlocked as above.
            DialogResult mDR = MessageBox.Show( "Updates will occur every 30 seconds. \nTo stop this test, simply press\nthe Stop button.", "Engineering Queries", MessageBoxButtons.OKCancel, MessageBoxIcon.Information );

            // Any answer other than OK, including closing the box, aborts before the port is
            // opened.
            if ( mDR != DialogResult.OK )
            {
                SMARTONE_ComboBox.Enabled = true;
                timedTestingCheckBox.Enabled = true;
                return;
            }

            this.Cursor = Cursors.WaitCursor;

            // SelectionFont is set before appending so the appended text takes that font. It is
            // set back to regular afterwards so the readings that follow are not bold.
            vibOutRichTextBox.SelectionFont = new Font( vibOutRichTextBox.SelectionFont.FontFamily, 10, FontStyle.Bold );
            vibOutRichTextBox.AppendText( "Test Started\n" );
            vibOutRichTextBox.SelectionFont = new Font( vibOutRichTextBox.SelectionFont.FontFamily, 10, FontStyle.Regular );


            // Start stays disabled for the whole run. This handler pumps messages further down, so
            // a second click would otherwise begin a nested run inside this one.
            startTestButton.Enabled = false;
            // Repaints before the sleeps and blocking serial reads below, which run on the UI
            // thread and would otherwise freeze the screen in its old state.
            this.Refresh( );
            Thread.Sleep( 300 );

            // A port or timeout exception in this initial ADC query counts as a failed exchange,
            // as in the queries of each tick, and the test goes on.
            using ( SerialPort thisSerialPort = new SerialPort( myCOMSTExt, 9600, Parity.None, 8, StopBits.One ) )
            {
                // DTR starts low on the new port and is raised just before Open below.
                thisSerialPort.DtrEnable = false;

                try
                {
                    if ( thisSerialPort.IsOpen )
                    {
                        thisSerialPort.Close( );
                    }

                //Query 23
                    thisSerialPort.DtrEnable = true;
                    // Open fails with an exception if the port is busy or gone. The catch below
                    // counts that as a failed exchange.
                    thisSerialPort.Open( );
                    // Waits 1.5 seconds after opening before the first write. With the 1 second
                    // wait after it, each exchange blocks the UI thread for at least 2.5 seconds.
                    Thread.Sleep( 1500 );
                    // The frame is written once, and again after a one-second pause below. The
                    // read loop keeps the first run of bytes that starts with 0xAA.
                    thisSerialPort.Write( queryADC, 0, queryADC [ 1 ] );

                    logWrite.generalLogWriting("thisSerialPort.Write( QueryADC, 0, QueryADC [ 1 ] );" );
                    // Zeroes the buffer so bytes from an earlier, longer reply cannot show up in
                    // this one.
                    Array.Clear( RXBuffer, 0, RXBuffer.Length );

                    portDoesExist = false;
                    Thread.Sleep( 1000 );
                // Each one-byte Read that gets nothing within 3 seconds throws TimeoutException,
                // which ends the exchange through the catch below.
                thisSerialPort.ReadTimeout = 3000;
                    x = 0;
                thisSerialPort.Write( queryADC, 0, queryADC [ 1 ] );

                // Framing loop. Any byte read while RXBuffer[0] is not 0xAA resets x to 0, so the
                // next byte overwrites slot 0 until the sync byte is seen. For a 17-byte ADC
                // reply, x reaches 17 after bytes 0 to 16 have arrived, and x >= RXBuffer[1] then
                // ends the loop.
                while ( portDoesExist == false )
                {
                    // Reads at most one byte into slot x and then advances x. The call blocks
                    // until a byte arrives or the read timeout runs out.
                    thisSerialPort.Read( RXBuffer, x++, 1 );

                        if ( RXBuffer [ 0 ] == 0xAA )
                        {
                            if ( x >= 2 )
                            {
                                if ( x == 2 )
                                {
                                    dataLength = RXBuffer [ 1 ] - 5;
                                }

                                // A length byte above 50 ends the loop after only two bytes. For
                                // example, 60 gives dataLength 55, and the length check below then
                                // rejects the frame.
                                if ( dataLength > 45 )
                                {
                                    x = 0;
                                    portDoesExist = true;
                                }
                                else
                                {
                                    // A length byte of 0 never completes the frame. Reading goes
                                    // on until a read times out or the index passes the buffer
                                    // end, and either exception is counted in the catch.
                                    if ( RXBuffer [ 1 ] > 0 )
                                    {
                                        if ( x >= RXBuffer [ 1 ] )
                                        {
                                            x = 0;
                                            portDoesExist = true;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                        x = 0;
                       
                        }
                }

                // The CSV header is written at the start of every run, before the reply has been
                // checked.
                logWrite.generalLogWriting("Date,Time,HighLoad,LowLoad,EvalTemp,BattThresh,CurrentVoltage,CurrentTemp,SerialACK");

                // Only a 17-byte reply whose CRC checks is decoded. A reply of any other length,
                // or one with a bad CRC, is skipped without a log line and without counting an
                // error.
                if ( RXBuffer [ 1 ] == 17 && CRCFunctions.Check16CRC( RXBuffer ) )
                {
                    // A reply that echoes another command byte is logged but not counted as an
                    // error.
                    if ( RXBuffer [ 2 ] != queryADC [ 2 ] )
                    {
                        logWrite.generalLogWriting("error (RXBuffer[2] != queryADC[2])");
                    }
                    else if ( RXBuffer [ 2 ] != 0x00 )
                    {
                        // Formats reply bytes 0 to 16 as two hex digits each. Slot 17 stays null
                        // and is never used.
                        string [ ] str_values = new string [ 18 ];

                        for ( int RXBufferCount = 0; RXBufferCount < 17; RXBufferCount++ )
                        {
                            str_values [ RXBufferCount ] = RXBuffer [ RXBufferCount ].ToString( "X2" );
                        }

                        ADC_Response_HighLoadHigh = RXBuffer [ 3 ];
                        ADC_Response_HighLoadLow = RXBuffer [ 4 ];
                        // Shifting promotes the byte to int, so the two bytes combine big-endian.
                        // For example, 0x12 and 0x34 give 0x1234, which is 4660.
                        ADC_Response_HighLoad = Convert.ToDouble( ( ADC_Response_HighLoadHigh << 8 ) + ADC_Response_HighLoadLow );

                        // Scales a 16-bit reading: divide by 65536, subtract 0.45, multiply by 30.
                        // For example, 32768 gives (0.5 - 0.45) * 30 = 1.5, 0 gives -13.5 and
                        // 65535 gives about 16.5. The text uses the current culture's number
                        // format.
                        var high_load = ((ADC_Response_HighLoad/65536-.45)*30).ToString();
                        vibOutRichTextBox.AppendText("adc HighLoad " + high_load + "\n");

                        ADC_Response_LowLoadHigh = RXBuffer [ 5 ];
                        ADC_Response_LowLoadLow = RXBuffer [ 6 ];
                        ADC_Response_LowLoad = Convert.ToDouble( ( ADC_Response_LowLoadHigh << 8 ) + ADC_Response_LowLoadLow );
                        var low_load = ((ADC_Response_LowLoad / 65536 - .45) * 30).ToString();

                        vibOutRichTextBox.AppendText("adc LowLoad " + low_load + "\n");

                        ADC_Response_EvalTempHigh = RXBuffer [ 7 ];
                        ADC_Response_EvalTempLow = RXBuffer [ 8 ];
                        ADC_Response_EvalTemp = Convert.ToDouble( ( ADC_Response_EvalTempHigh << 8 ) + ADC_Response_EvalTempLow );
                        // Temperatures are the 16-bit value divided by 256. For example, 0x1980
                        // (6528) gives 25.5. The two raw bytes are shown after "**" as a
                        // cross-check.
                        var eval_temp = (ADC_Response_EvalTemp / 256).ToString();

                        vibOutRichTextBox.AppendText("adc EvalTemp " + eval_temp + " ** " + str_values[7] + " " + str_values[8] + "\n");

                        ADC_Response_BattThreshHigh = RXBuffer [ 9 ];
                        ADC_Response_BattThreshLow = RXBuffer [ 10 ];
                        ADC_Response_BattThresh = Convert.ToDouble( ( ADC_Response_BattThreshHigh << 8 ) + ADC_Response_BattThreshLow );
                        // Uses the same 0.45 offset and factor of 30 as the load readings.
                        var batt_thresh = ((ADC_Response_BattThresh / 65536 - .45) * 30).ToString();

                        vibOutRichTextBox.AppendText("adc BattThresh " + batt_thresh + "\n");

                        ADC_Response_CurrentHigh = RXBuffer [ 11 ];
                        ADC_Response_CurrentLow = RXBuffer [ 12 ];
                        ADC_Response_Current = Convert.ToDouble( ( ADC_Response_CurrentHigh << 8 ) + ADC_Response_CurrentLow );
                        var cur_volt = ((ADC_Response_Current / 65536 - .45) * 30).ToString();

                        vibOutRichTextBox.AppendText("adc CurrentVoltage " + cur_volt + "\n");

                        ADC_Response_CurrentTempHigh = RXBuffer [ 13 ];
                        ADC_Response_CurrentTempLow = RXBuffer [ 14 ];
                        ADC_Response_CurrentTemp = Convert.ToDouble( ( ADC_Response_CurrentTempHigh << 8 ) + ADC_Response_CurrentTempLow );
                        var cur_temp = (ADC_Response_CurrentTemp / 256).ToString();

                        vibOutRichTextBox.AppendText("adc CurrentTemp " + cur_temp + " ** " + str_values[13] + " " + str_values[14] + "\n");

                        // The row holds the six scaled values in the header's order, followed by
                        // all seventeen reply bytes as one unbroken hex string.
                        logWrite.generalLogWriting( high_load + ", " +
                                                    low_load + ", " +
                                                    eval_temp + ", " +
                                                    batt_thresh + ", " +
                                                    cur_volt + ", " +
                                                    cur_temp + ", " +
                                                    str_values [ 0 ] + str_values [ 1 ] + str_values [ 2 ] + str_values [ 3 ] + str_values [ 4 ] + str_values [ 5 ] +
                                                    str_values [ 6 ] + str_values [ 7 ] + str_values [ 8 ] + str_values [ 9 ] + str_values [ 10 ] +
                                                    str_values [ 11 ] + str_values [ 12 ] + str_values [ 13 ] + str_values [ 14 ] + str_values [ 15 ] + str_values [ 16 ] );
                    }
                }

                }
                catch ( System.Exception ex )
                {
                    // This failure is counted but the limit is not checked here. The limit check
                    // in the next query's finally block counts it toward the three.
                    errorCount++;
                    myErrorString = ex.Message;
                    logWrite.generalLogWriting("myErrorString.ToString() catch" + myErrorString.ToString());
                }
                finally
                {
                    // The port is closed on every path, so the queries that follow can open the
                    // same port name again.
                    if (thisSerialPort.IsOpen)
                    {
                        thisSerialPort.Close();
                    }
                }

                // Queries 0x12 and 0x18 run once before the timer starts. If either one reaches
                // the error limit, testNotDone is already false, the wait loop below exits at
                // once, and the timer just started is stopped again.
                _query12();

                _query18();
            }

            // Ticks can fire only from here on, and only while the loop below pumps messages.
            testTimer.Start();

            this.Cursor = Cursors.Default;

            // Busy loop that keeps this handler alive while timer ticks and button clicks are
            // processed. With a 5-minute limit it exits once timerCount reaches 10. Closing the
            // window sets its DialogResult, which ends the loop too.
            while ( testNotDone && DialogResult == DialogResult.None && ( timerCount / 2 ) < timeoutMinutes )
            {
                // Timer ticks and the Stop click are handled inside this call, so their changes to
                // testNotDone and timerCount become visible to the loop condition.
                Application.DoEvents( );
            }

            // A close or the time limit ends the loop with the timer still running.
            if ( testTimer.Enabled == true )
            {
                // Stop and the error limit have already stopped the timer. This covers the other
                // exits, so no tick can arrive after the run is reported done.
                testTimer.Stop( );
            }

            vibOutRichTextBox.SelectionFont = new Font( vibOutRichTextBox.SelectionFont.FontFamily, 10, FontStyle.Bold );
            // Reached after Stop, the time limit, the error limit or a close. Each re-enables Start
            // and unlocks the unit choice and timing mode.
            vibOutRichTextBox.AppendText( "\nTest Done" );
            vibOutRichTextBox.SelectionFont = new Font( vibOutRichTextBox.SelectionFont.FontFamily, 10, FontStyle.Regular );
            // Start comes back only here, after the loop has ended, even when Stop unlocked the
            // other controls earlier.
            startTestButton.Enabled = true;
            SMARTONE_ComboBox.Enabled = true;
            timedTestingCheckBox.Enabled = true;
        }

        /// <summary>
        /// Tick version of the initial ADC query. Both count failures; unlike the start handler,
        /// this one ends the test after three.
        /// </summary>
        private void _queryADC()
        {
            byte x = 0;
            int dataLength = 0;
            bool portDoesExist = false;

            // Sets the next tick to 30 seconds. The tick handler set it to 3 seconds just before
            // calling the queries.
            testTimer.Interval = 30000;

            // The same test the tick handler makes before any query runs. timerCount does not
            // change between that test and this one within a tick. With timeoutMinutes 5, it
            // passes once timerCount is 12.
            if ( ( timerCount / 2 ) >= (timeoutMinutes + 1))
            {
                logWrite.generalLogWriting("testTimer.Stop()");
                testTimer.Stop( );
                return;
            }

            x = 0;

            // A new port is opened for each call and closed in finally. Unlike the start handler,
            // this one does not lower DTR before raising it.
            using ( SerialPort thisSerialPort = new SerialPort( myCOMSTExt, 9600, Parity.None, 8, StopBits.One ) )
            {

                try
                {
                    if ( thisSerialPort.IsOpen )
                    {
                        thisSerialPort.Close( );
                    }

                    thisSerialPort.DtrEnable = true;
                    thisSerialPort.Open( );
                    Thread.Sleep( 1500 );
                    thisSerialPort.Write( queryADC, 0, queryADC [ 1 ] );
                    // This 2-second timeout is replaced by 3 seconds before any read takes place,
                    // so reads here time out after 3 seconds.
                    thisSerialPort.ReadTimeout = 2000;
                    // Zeroes the buffer before each read so stale bytes cannot be mixed into this
                    // reply.
                    Array.Clear( RXBuffer, 0, RXBuffer.Length );

                    portDoesExist = false;
                    Thread.Sleep( 1000 );
                    thisSerialPort.ReadTimeout = 3000;
                    x = 0;
                    thisSerialPort.Write( queryADC, 0, queryADC [ 1 ] );

                    // Same sync and length framing as in the start handler: skip bytes until 0xAA,
                    // then read up to the length byte or stop when it is over 50.
                    while ( portDoesExist == false )
                    {
                        thisSerialPort.Read( RXBuffer, x++, 1 );

                        if ( RXBuffer [ 0 ] == 0xAA )
                        {
                            if ( x >= 2 )
                            {
                                if ( x == 2 )
                                {
                                    dataLength = RXBuffer [ 1 ] - 5;
                                }

                                if ( dataLength > 45 )
                                {
                                    x = 0;
                                    portDoesExist = true;
                                }
                                else
                                {
                                    if ( RXBuffer [ 1 ] > 0 )
                                    {
                                        if ( x >= RXBuffer [ 1 ] )
                                        {
                                            x = 0;
                                            portDoesExist = true;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            x = 0;
                        }

                    }

                    // The same 17-byte check, decoding and scaling as the initial query. Only the
                    // log line differs, by a leading space.
                    if ( RXBuffer [ 1 ] == 17 && CRCFunctions.Check16CRC( RXBuffer ) )
                    {
                        if ( RXBuffer [ 2 ] != queryADC [ 2 ] )
                        {
                            logWrite.generalLogWriting("error (RXBuffer[2] != queryADC[2])");
                        }
                        else if ( RXBuffer [ 2 ] != 0x00 )
                        {
                            string [ ] str_values = new string [ 18 ];

                            for ( int RXBufferCount = 0; RXBufferCount < 17; RXBufferCount++ )
                            {
                                str_values [ RXBufferCount ] = RXBuffer [ RXBufferCount ].ToString( "X2" );
                            }

                            ADC_Response_HighLoadHigh = RXBuffer [ 3 ];
                            ADC_Response_HighLoadLow = RXBuffer [ 4 ];
                            ADC_Response_HighLoad = System.Convert.ToDouble( ( ADC_Response_HighLoadHigh << 8 ) + ADC_Response_HighLoadLow );

                            var high_load = ((ADC_Response_HighLoad / 65536 - .45) * 30).ToString();
                            vibOutRichTextBox.AppendText("adc HighLoad " + high_load + "\n");

                            ADC_Response_LowLoadHigh = RXBuffer [ 5 ];
                            ADC_Response_LowLoadLow = RXBuffer [ 6 ];
                            ADC_Response_LowLoad = System.Convert.ToDouble((ADC_Response_LowLoadHigh << 8) + ADC_Response_LowLoadLow);

                            var low_load = ((ADC_Response_LowLoad / 65536 - .45) * 30).ToString();
                            vibOutRichTextBox.AppendText("adc LowLoad " + low_load + "\n");

                            ADC_Response_EvalTempHigh = RXBuffer [ 7 ];
                            ADC_Response_EvalTempLow = RXBuffer [ 8 ];
                            ADC_Response_EvalTemp = Convert.ToDouble( ( ADC_Response_EvalTempHigh << 8 ) + ADC_Response_EvalTempLow );
                            var eval_temp = (ADC_Response_EvalTemp / 256).ToString();

                            vibOutRichTextBox.AppendText("adc EvalTemp " + eval_temp + " ** " + str_values[7] + " " + str_values[8] + "\n");

                            ADC_Response_BattThreshHigh = RXBuffer [ 9 ];
                            ADC_Response_BattThreshLow = RXBuffer [ 10 ];
                            ADC_Response_BattThresh = Convert.ToDouble( ( ADC_Response_BattThreshHigh << 8 ) + ADC_Response_BattThreshLow );
                            // Kept as a double, but string concatenation formats it the same way
                            // ToString() does in the other readings.
                            var batt_thresh = (ADC_Response_BattThresh / 65536 - .45) * 30;

                            vibOutRichTextBox.AppendText("adc BattThresh " + batt_thresh + "\n");

                            ADC_Response_CurrentHigh = RXBuffer [ 11 ];
                            ADC_Response_CurrentLow = RXBuffer [ 12 ];
                            ADC_Response_Current = Convert.ToDouble( ( ADC_Response_CurrentHigh << 8 ) + ADC_Response_CurrentLow );
                            var cur_volt = ((ADC_Response_Current / 65536 - .45) * 30).ToString();

                            vibOutRichTextBox.AppendText("adc CurrentVoltage " + cur_volt + "\n");

                            ADC_Response_CurrentTempHigh = RXBuffer [ 13 ];
                            ADC_Response_CurrentTempLow = RXBuffer [ 14 ];
                            ADC_Response_CurrentTemp = Convert.ToDouble( ( ADC_Response_CurrentTempHigh << 8 ) + ADC_Response_CurrentTempLow );
                            var cur_temp = (ADC_Response_CurrentTemp / 256).ToString();

                            vibOutRichTextBox.AppendText("adc CurrentTemp " + cur_temp + " ** " + str_values[13] + " " + str_values[14] + "\n");

                            logWrite.generalLogWriting( " " + high_load + ", "+
                                                        low_load + ", "+
                                                        eval_temp + ", "+
                                                        batt_thresh + ", "+
                                                        cur_volt + ", "+
                                                        cur_temp + ", "+
                                                        str_values [ 0 ] + str_values [ 1 ] + str_values [ 2 ] + str_values [ 3 ] + str_values [ 4 ] + str_values [ 5 ] +
                                                        str_values [ 6 ] + str_values [ 7 ] + str_values [ 8 ] + str_values [ 9 ] + str_values [ 10 ] +
                                                        str_values [ 11 ] + str_values [ 12 ] + str_values [ 13 ] + str_values [ 14 ] + str_values [ 15 ] + str_values [ 16 ] );
                        }
                    }

                }
                catch ( System.Exception ex )
                {
                    // Open failures, timeouts and reads past the buffer all come here. Each adds
                    // one to the run-wide error count.
                    errorCount++;
                    myErrorString = ex.Message;
                    logWrite.generalLogWriting("myErrorString.ToString() catch" + myErrorString.ToString());
                }
                finally
                {
                    // At three errors the run ends. The timer is stopped before the modal message
                    // box, whose message loop would otherwise still deliver ticks. Clearing
                    // testNotDone lets the Start loop finish once this tick returns.
                    if ( errorCount >= 3 )
                    {
                        testNotDone = false;
                        testTimer.Stop( );
                        MessageBox.Show( myErrorString.ToString( ), "Error 591", MessageBoxButtons.OK, MessageBoxIcon.Error );

                        logWrite.generalLogWriting("myErrorString.ToString() " + myErrorString.ToString());
                    }

                    // Closes the port on every path so the next query or tick can open it again.
                    if ( thisSerialPort.IsOpen )
                    {
                        thisSerialPort.Close( );
                    }
                }
            }
        }

        /// <summary>
        /// Sends command 0x44 and, for a valid 26-byte reply, shows and logs the reply bytes as a
        /// hex dump. RXBuffer is not cleared first, so slots past the new frame keep bytes from
        /// earlier replies. Errors are counted toward the same three-error limit.
        /// </summary>
        private void _query44()
        {
            byte mI = 0;
            int dataLength = 0;
            bool portDoesExist = false;

            testTimer.Interval = 30000;

            mI = 0;

            using ( SerialPort thisSerialPort = new SerialPort( myCOMSTExt, 9600, Parity.None, 8, StopBits.One ) )
            {


                try
                {
                    if ( thisSerialPort.IsOpen )
                    {
                        thisSerialPort.Close( );
                    }

                    thisSerialPort.DtrEnable = true;
                    thisSerialPort.Open( );
                    Thread.Sleep( 1500 );
                    // As in the other queries, the frame is written twice with a one-second pause
                    // between, and the frame is read after the second write.
                    thisSerialPort.Write( query44, 0, query44 [ 1 ] );
                    thisSerialPort.ReadTimeout = 2000;

                    portDoesExist = false;
                    Thread.Sleep( 1000 );
                    thisSerialPort.ReadTimeout = 3000;
                    mI = 0;
                    thisSerialPort.Write( query44, 0, query44 [ 1 ] );

                    // Same sync and length framing as the other queries, reading one byte at a
                    // time into the shared buffer.
                    while ( portDoesExist == false )
                    {
                        thisSerialPort.Read( RXBuffer, mI++, 1 );

                        if ( RXBuffer [ 0 ] == 0xAA )
                        {
                            if ( mI >= 2 )
                            {
                                if ( mI == 2 )
                                {
                                    dataLength = RXBuffer [ 1 ] - 5;
                                }

                                if ( dataLength > 45 )
                                {
                                    mI = 0;
                                    portDoesExist = true;
                                }
                                else
                                {
                                    if ( RXBuffer [ 1 ] > 0 )
                                    {
                                        if ( mI >= RXBuffer [ 1 ] )
                                        {
                                            mI = 0;
                                            portDoesExist = true;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            mI = 0;
                        }
                    }

                    // Only a 26-byte reply with a valid CRC is dumped. Other lengths or a bad CRC
                    // are skipped and not counted as errors.
                    if ( RXBuffer [ 1 ] == 26 && CRCFunctions.Check16CRC( RXBuffer ) )
                    {
                        if ( RXBuffer [ 2 ] != query44 [ 2 ] )
                        {
                            logWrite.generalLogWriting("error (RXBuffer[2] != query44[2])");
                        }
                        else if ( RXBuffer [ 2 ] != 0x00 )
                        {
                            // Holds 27 slots, but only indexes 0 to 25 are filled. String
                            // concatenation treats the null in slot 26 as empty, so the line ends
                            // with a space.
                            string [ ] str_values = new string [ 27 ];

                            for ( int RXBufferCount = 0; RXBufferCount < 26; RXBufferCount++ )
                            {
                                str_values [ RXBufferCount ] = RXBuffer [ RXBufferCount ].ToString( "X2" );
                            }

                            // The line starts with "AA0544, " followed by the reply bytes as hex
                            // separated by spaces, and the same text is written to the log.
                            string str_msg = "AA0544, " + str_values [ 0 ] + " " + str_values [ 1 ] + " " + str_values [ 2 ] + " " + str_values [ 3 ] +
                            " " + str_values [ 4 ] + " " + str_values [ 5 ] + " " + str_values [ 6 ] + " " + str_values [ 7 ] + " " +
                            str_values [ 8 ] + " " + str_values [ 9 ] + " " + str_values [ 10 ] + " " + str_values [ 11 ] + " " +
                            str_values [ 12 ] + " " + str_values [ 13 ] + " " + str_values [ 14 ] + " " + str_values [ 15 ] + " " +
                            str_values [ 16 ] + " " + str_values [ 17 ] + " " + str_values [ 18 ] + " " + str_values [ 19 ] + " " +
                            str_values [ 20 ] + " " + str_values [ 21 ] + " " + str_values [ 22 ] + " " + str_values [ 23 ] + " " +
                            str_values [ 24 ] + " " + str_values [ 25 ] + " " + str_values [ 26 ];

                            vibOutRichTextBox.AppendText("\n" + str_msg);

                            logWrite.generalLogWriting("AA0544, " + str_values [ 0 ] + " " + str_values [ 1 ] + " " + str_values [ 2 ] + " " + str_values [ 3 ] +
                            " " + str_values [ 4 ] + " " + str_values [ 5 ] + " " + str_values [ 6 ] + " " + str_values [ 7 ] + " " +
                            str_values [ 8 ] + " " + str_values [ 9 ] + " " + str_values [ 10 ] + " " + str_values [ 11 ] + " " +
                            str_values [ 12 ] + " " + str_values [ 13 ] + " " + str_values [ 14 ] + " " + str_values [ 15 ] + " " +
                            str_values [ 16 ] + " " + str_values [ 17 ] + " " + str_values [ 18 ] + " " + str_values [ 19 ] + " " +
                            str_values [ 20 ] + " " + str_values [ 21 ] + " " + str_values [ 22 ] + " " + str_values [ 23 ] + " " +
                            str_values [ 24 ] + " " + str_values [ 25 ] + " " + str_values [ 26 ]);
                        }
                    }

                }
                catch ( System.Exception ex )
                {
                    errorCount++;
                    myErrorString = ex.Message;
                    logWrite.generalLogWriting("myErrorString.ToString() catch" + myErrorString.ToString());
                }
                finally
                {
                    // Shares the three-error rule and the "Error 591" title with the ADC and 0x12
                    // queries.
                    if ( errorCount >= 3 )
                    {
                        testNotDone = false;
                        testTimer.Stop( );
                        MessageBox.Show( myErrorString.ToString( ), "Error 591", MessageBoxButtons.OK, MessageBoxIcon.Error );

                        logWrite.generalLogWriting("myErrorString.ToString() " + myErrorString.ToString());
                    }

                    if ( thisSerialPort.IsOpen )
                    {
                        thisSerialPort.Close( );
                    }
                }
            }
        }

        /// <summary>
        /// Sends command 0x12 and, for a valid 42-byte reply, shows and logs all 42 reply bytes as
        /// hex after the prefix "AA0512, ". It runs once at start and on every tick.
        /// </summary>
        private void _query12()
        {
            byte mI = 0;
            int dataLength = 0;
            bool portDoesExist = false;

            testTimer.Interval = 30000;

            mI = 0;

            using ( SerialPort thisSerialPort = new SerialPort( myCOMSTExt, 9600, Parity.None, 8, StopBits.One ) )
            {

                try
                {
                    if ( thisSerialPort.IsOpen )
                    {
                        thisSerialPort.Close( );
                    }

                    thisSerialPort.DtrEnable = true;
                    thisSerialPort.Open( );
                    Thread.Sleep( 1500 );
                    // The frame is sent twice, 1 second apart, and the reply is read after the
                    // second send. The buffer is not cleared before reading.
                    thisSerialPort.Write( query12, 0, query12 [ 1 ] );
                    thisSerialPort.ReadTimeout = 2000;

                    portDoesExist = false;
                    Thread.Sleep( 1000 );
                    thisSerialPort.ReadTimeout = 3000;
                    mI = 0;
                    thisSerialPort.Write( query12, 0, query12 [ 1 ] );

                    // Same framing as the other queries. A 42-byte reply fits, since the cap only
                    // ends reads whose length byte is over 50.
                    while ( portDoesExist == false )
                    {
                        thisSerialPort.Read( RXBuffer, mI++, 1 );

                        if ( RXBuffer [ 0 ] == 0xAA )
                        {
                            if ( mI >= 2 )
                            {
                                if ( mI == 2 )
                                {
                                    dataLength = RXBuffer [ 1 ] - 5;
                                }

                                if ( dataLength > 45 )
                                {
                                    mI = 0;
                                    portDoesExist = true;
                                }
                                else
                                {
                                    if ( RXBuffer [ 1 ] > 0 )
                                    {
                                        if ( mI >= RXBuffer [ 1 ] )
                                        {
                                            mI = 0;
                                            portDoesExist = true;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            mI = 0;
                        }
                    }

                    // mSize fixes both the expected reply length and how many bytes are formatted.
                    // For example, a reply whose length byte is 26 fails the check below and
                    // prints nothing.
                    byte mSize = 42;

                    if ( RXBuffer [ 1 ] == mSize && CRCFunctions.Check16CRC( RXBuffer ) )
                    {
                        if ( RXBuffer [ 2 ] != query12 [ 2 ] )
                        {
                            logWrite.generalLogWriting("error (RXBuffer[2] != query12[2])");
                        }
                        else if ( RXBuffer [ 2 ] != 0x00 )
                        {
                            // One slot more than needed. The extra slot is never filled or
                            // printed.
                            string [ ] mVS = new string [ mSize + 1 ];

                            for ( int mRI = 0; mRI < mSize; mRI++ )
                            {
                                mVS [ mRI ] = RXBuffer [ mRI ].ToString( "X2" );
                            }

                            // Lists every reply byte 0 to 41 with a space between them and no
                            // trailing space.
                            string str_msg = "AA0512, " + mVS [ 0 ] + " " + mVS [ 1 ] + " " + mVS [ 2 ] + " " + mVS [ 3 ] +
                            " " + mVS [ 4 ] + " " + mVS [ 5 ] + " " + mVS [ 6 ] + " " + mVS [ 7 ] + " " +
                            mVS [ 8 ] + " " + mVS [ 9 ] + " " + mVS [ 10 ] + " " + mVS [ 11 ] + " " +
                            mVS [ 12 ] + " " + mVS [ 13 ] + " " + mVS [ 14 ] + " " + mVS [ 15 ] + " " +
                            mVS [ 16 ] + " " + mVS [ 17 ] + " " + mVS [ 18 ] + " " + mVS [ 19 ] + " " +
                            mVS [ 20 ] + " " + mVS [ 21 ] + " " + mVS [ 22 ] + " " + mVS [ 23 ] + " " +
                            mVS [ 24 ] + " " + mVS [ 25 ] + " " + mVS [ 26 ] + " " +
                            mVS [ 27 ] + " " + mVS [ 28 ] + " " + mVS [ 29 ] + " " + mVS [ 30 ] + " " +
                            mVS [ 31 ] + " " + mVS [ 32 ] + " " + mVS [ 33 ] + " " + mVS [ 34 ] + " " +
                            mVS [ 35 ] + " " + mVS [ 36 ] + " " + mVS [ 37 ] + " " + mVS [ 38 ] + " " +
                            mVS [ 39 ] + " " + mVS [ 40 ] + " " + mVS [ 41 ];

                            vibOutRichTextBox.AppendText("\n" + str_msg);

                            logWrite.generalLogWriting("AA0512, " + mVS [ 0 ] + " " + mVS [ 1 ] + " " + mVS [ 2 ] + " " + mVS [ 3 ] +
                            " " + mVS [ 4 ] + " " + mVS [ 5 ] + " " + mVS [ 6 ] + " " + mVS [ 7 ] + " " +
                            mVS [ 8 ] + " " + mVS [ 9 ] + " " + mVS [ 10 ] + " " + mVS [ 11 ] + " " +
                            mVS [ 12 ] + " " + mVS [ 13 ] + " " + mVS [ 14 ] + " " + mVS [ 15 ] + " " +
                            mVS [ 16 ] + " " + mVS [ 17 ] + " " + mVS [ 18 ] + " " + mVS [ 19 ] + " " +
                            mVS [ 20 ] + " " + mVS [ 21 ] + " " + mVS [ 22 ] + " " + mVS [ 23 ] + " " +
                            mVS [ 24 ] + " " + mVS [ 25 ] + " " + mVS [ 26 ] + " " +
                            mVS [ 27 ] + " " + mVS [ 28 ] + " " + mVS [ 29 ] + " " + mVS [ 30 ] + " " +
                            mVS [ 31 ] + " " + mVS [ 32 ] + " " + mVS [ 33 ] + " " + mVS [ 34 ] + " " +
                            mVS [ 35 ] + " " + mVS [ 36 ] + " " + mVS [ 37 ] + " " + mVS [ 38 ] + " " +
                            mVS [ 39 ] + " " + mVS [ 40 ] + " " + mVS [ 41 ]);
                        }
                    }

                }
                catch ( System.Exception ex )
                {
                    // Each failure adds to the run-wide count, which is also fed by the ADC and
                    // 0x18 queries.
                    errorCount++;
                    myErrorString = ex.Message;
                    logWrite.generalLogWriting("myErrorString.ToString() catch" + myErrorString.ToString());
                }
                finally
                {
                    // At three errors the timer is stopped before the message box and testNotDone
                    // is cleared, so the Start loop ends after this tick.
                    if ( errorCount >= 3 )
                    {
                        testNotDone = false;
                        testTimer.Stop( );
                        MessageBox.Show( myErrorString.ToString( ), "Error 591", MessageBoxButtons.OK, MessageBoxIcon.Error );

                        logWrite.generalLogWriting("myErrorString.ToString() " + myErrorString.ToString());
                    }

                    if ( thisSerialPort.IsOpen )
                    {
                        thisSerialPort.Close( );
                    }
                }
            }
        }

        //Engineering Query 13
        private void _query13()
        {
            byte mI = 0;
            int dataLength = 0;
            bool portDoesExist = false;

            testTimer.Interval = 30000;

            mI = 0;

            using ( SerialPort thisSerialPort = new SerialPort( myCOMSTExt, 9600, Parity.None, 8, StopBits.One ) )
            {

                try
                {
                    if ( thisSerialPort.IsOpen )
                    {
                        thisSerialPort.Close( );
                    }

                    thisSerialPort.DtrEnable = true;
                    thisSerialPort.Open( );
                    Thread.Sleep( 1500 );
                    // Same double send with a one-second pause as the other queries. The reply is
                    // read after the second send.
                    thisSerialPort.Write( query13, 0, query13 [ 1 ] );
                    thisSerialPort.ReadTimeout = 2000;

                    portDoesExist = false;
                    Thread.Sleep( 1000 );
                    thisSerialPort.ReadTimeout = 3000;
                    mI = 0;
                    thisSerialPort.Write( query13, 0, query13 [ 1 ] );

                    // Same framing as the other queries: skip bytes until 0xAA, then read up to
                    // the length byte.
                    while ( portDoesExist == false )
                    {
                        thisSerialPort.Read( RXBuffer, mI++, 1 );

                        if ( RXBuffer [ 0 ] == 0xAA )
                        {
                            if ( mI >= 2 )
                            {
                                if ( mI == 2 )
                                {
                                    dataLength = RXBuffer [ 1 ] - 5;
                                }

                                if ( dataLength > 45 )
                                {
                                    mI = 0;
                                    portDoesExist = true;
                                }
                                else
                                {
                                    if ( RXBuffer [ 1 ] > 0 )
                                    {
                                        if ( mI >= RXBuffer [ 1 ] )
                                        {
                                            mI = 0;
                                            portDoesExist = true;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            mI = 0;
                        }
                    }

                    // The expected reply length, also used as the number of bytes to format.
                    byte mSize = 23;

                    if ( RXBuffer [ 1 ] == mSize && CRCFunctions.Check16CRC( RXBuffer ) )
                    {
                        if ( RXBuffer [ 2 ] != query13 [ 2 ] )
                        {
                            logWrite.generalLogWriting("error (RXBuffer[2] != query13[2])");
                        }
                        else if ( RXBuffer [ 2 ] != 0x00 )
                        {
                            string [ ] mVS = new string [ mSize + 1 ];

                            for ( int mRI = 0; mRI < mSize; mRI++ )
                            {
                                mVS [ mRI ] = RXBuffer [ mRI ].ToString( "X2" );
                            }

                            // The loop below joins the 23 hex bytes, each followed by a space, so
                            // the text ends with a space.
                            string str_msg = "AA0513, ";

                            string strpart1 = "";
                            for ( int i = 0; i < mSize; i++ )
                            {
                                strpart1 += mVS [ i ] + " ";
                            }
                            
                            vibOutRichTextBox.AppendText("\n" + str_msg + strpart1);

                            logWrite.generalLogWriting(str_msg + strpart1);
                        }
                    }

                }
                catch ( System.Exception ex )
                {
                    errorCount++;
                    myErrorString = ex.Message;
                    logWrite.generalLogWriting("myErrorString.ToString() catch" + myErrorString.ToString());
                }
                finally
                {
                    // Same three-error rule as the other queries, with a different message title.
                    if ( errorCount >= 3 )
                    {
                        testNotDone = false;
                        testTimer.Stop( );
                        MessageBox.Show( myErrorString.ToString( ), "Error 1059", MessageBoxButtons.OK, MessageBoxIcon.Error );

                        logWrite.generalLogWriting("myErrorString.ToString() " + myErrorString.ToString());
                    }

                    if ( thisSerialPort.IsOpen )
                    {
                        thisSerialPort.Close( );
                    }
                }
            }
        }

        /// <summary>
        /// Sends command 0x18 and, for a valid 26-byte reply, shows and logs the reply bytes as hex
        /// after the prefix "AA0518, ". It runs once at start and on every tick, between 0x12 and
        /// the ADC query.
        /// </summary>
        void _query18()
         {
             byte mI = 0;
             int dataLength = 0;
             bool portDoesExist = false;

             testTimer.Interval = 30000;

             mI = 0;

             using ( SerialPort thisSerialPort = new SerialPort( myCOMSTExt, 9600, Parity.None, 8, StopBits.One ) )
             {


                 try
                 {
                     if ( thisSerialPort.IsOpen )
                     {
                         thisSerialPort.Close( );
                     }

                     thisSerialPort.DtrEnable = true;
                     thisSerialPort.Open( );
                     Thread.Sleep( 1500 );
                     // The frame is sent twice, 1 second apart, and the reply is read after the
                     // second send. The buffer is not cleared before reading.
                     thisSerialPort.Write( query18, 0, query18 [ 1 ] );
                     thisSerialPort.ReadTimeout = 2000;

                     portDoesExist = false;
                     Thread.Sleep( 1000 );
                     thisSerialPort.ReadTimeout = 3000;
                     mI = 0;
                     thisSerialPort.Write( query18, 0, query18 [ 1 ] );

                     while ( portDoesExist == false )
                     {
                         thisSerialPort.Read( RXBuffer, mI++, 1 );

                         if ( RXBuffer [ 0 ] == 0xAA )
                         {
                             if ( mI >= 2 )
                             {
                                 if ( mI == 2 )
                                 {
                                     dataLength = RXBuffer [ 1 ] - 5;
                                 }

                                 if ( dataLength > 45 )
                                 {
                                     mI = 0;
                                     portDoesExist = true;
                                 }
                                 else
                                 {
                                     if ( RXBuffer [ 1 ] > 0 )
                                     {
                                         if ( mI >= RXBuffer [ 1 ] )
                                         {
                                             mI = 0;
                                             portDoesExist = true;
                                         }
                                     }
                                 }
                             }
                         }
                         else
                         {
                             mI = 0;
                         }
                     }

                     // The expected reply length, also used as the number of bytes to format. A
                     // reply of any other length is skipped without counting an error.
                     byte mSize = 26;

                     if ( RXBuffer [ 1 ] == mSize && CRCFunctions.Check16CRC( RXBuffer ) )
                     {
                         if ( RXBuffer [ 2 ] != query18 [ 2 ] )
                         {
                             logWrite.generalLogWriting("error (RXBuffer[2] != query18[2])");
                         }
                         else if ( RXBuffer [ 2 ] != 0x00 )
                         {
                             string [ ] mVS = new string [ mSize + 1 ];

                             for ( int mRI = 0; mRI < mSize; mRI++ )
                             {
                                 mVS [ mRI ] = RXBuffer [ mRI ].ToString( "X2" );
                             }

                             string str_msg = "AA0518, ";

                             string strpart1 = "";
                             // Joins the 26 hex bytes, each followed by a space.
                             for ( int i = 0; i < mSize; i++ )
                             {
                                 strpart1 += mVS [ i ] + " ";
                             }

                             vibOutRichTextBox.AppendText("\n" + str_msg + strpart1);

                             logWrite.generalLogWriting(str_msg + strpart1);
                         }
                     }

                 }
                 catch ( System.Exception ex )
                 {
                     errorCount++;
                     myErrorString = ex.Message;
                     logWrite.generalLogWriting("myErrorString.ToString() catch" + myErrorString.ToString());
                 }
                 finally
                 {
                     // Same three-error rule, with its own message title. The timer stops before
                     // the box is shown.
                     if ( errorCount >= 3 )
                     {
                         testNotDone = false;
                         testTimer.Stop( );
                         MessageBox.Show( myErrorString.ToString( ), "Error 1041", MessageBoxButtons.OK, MessageBoxIcon.Error );

                         logWrite.generalLogWriting("myErrorString.ToString() " + myErrorString.ToString());
                     }

                     if ( thisSerialPort.IsOpen )
                     {
                         thisSerialPort.Close( );
                     }
                 }
             }
         }

        #endregion UserDefinedFunctions

        #region UserDefinedEvents

        /// <summary>
        /// Clearing testNotDone ends the Start handler's loop when control returns to it. That
        /// loop, not this handler, writes "Test Done" and turns Start back on.
        /// </summary>
        private void stopTestButton_Click(object sender, System.EventArgs e)
        {
            testNotDone = false;
            timedTestingCheckBox.Enabled = true;
            SMARTONE_ComboBox.Enabled = true;

            testTimer.Stop( );
        }

        private void Test2Form_Load(object sender, System.EventArgs e)
        {
            // Brings the form to the front when it first loads.
            this.Activate();
        }        

        private void testTimer_Tick(object sender, System.EventArgs e)
        {
            // Overwritten to 30 s by the first query below, which sets the interval before
            // anything that can throw.
            testTimer.Interval = 3000;
            
            // The time limit is checked before any port is opened. With timeoutMinutes 5, the
            // limit is reached once timerCount is 12, although the Start loop normally stops the
            // timer at 10.
            if ( ( timerCount / 2 ) >= ( timeoutMinutes + 1 ) )
            {
                logWrite.generalLogWriting("testTimer.Stop()");
                testTimer.Stop( );
                return;
            }

            // The three queries run in order whatever happened earlier in the tick. After one of
            // them reaches the error limit, each later one in the same tick still runs, and its
            // finally block shows the error box again because the count stays at three or more.
            _query12();            
            _query18();
            _queryADC();
            // The count advances only after all three queries have returned, even when they
            // failed. The Start loop then sees the new minute value on its next pass.
            timerCount++;
        }

        private void sensitivityOfPreMinGroupBox_Enter( object sender, EventArgs e )
        {

        }
        #endregion UserDefinedEvents
    }
}
