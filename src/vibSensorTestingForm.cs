namespace SMARTONEB
{
	using System;
	using System.IO.Ports;
	using System.Windows.Forms;
	using global::Bluetooth;
	using SMARTONEB.Bluetooth.Events.UIEvents;
	public class vibSensorTestingForm : Form
	{
		System.ComponentModel.IContainer components;
		Button startTestButton;
		Button stopTestButton;
		GroupBox VSTGroupBox;
		RichTextBox vibOutRichTextBox;
		Label minuteOfTestingLabel;
		myNUD VST_MinutesOfTesting_NUD;
		TextBox minTextBox;
		Label ttLabel;
		Panel VST_MinutesOfTestingPanel;
		CheckBox timedTestingCheckBox;
		TextBox maxTextBox;
		TextBox currentTextBox;
		Label maximumLabel;
		Label currentLabel;
		Label minimumLabel;
		ComboBox SMARTONE_ComboBox;
		Label smartoneLabel;
		System.Windows.Forms.Timer vibTimer;
		GroupBox sensitivityOfPreMinGroupBox;
		global::Bluetooth.BluetoothCommand bluetoothCommand = global::Bluetooth.BluetoothCommand.getInstance();
		internal SerialPort vibTestSerialPort;
		private geminiConfigToolForm parentForm;
		/// <summary>
		/// This list view only holds the unit rows and is never added to the form's controls. Its
		/// rows are indexed in step with the combo box.
		/// </summary>
		private void Setup_Form()
		{
			myFirmwareESNListView.Columns.AddRange( new ColumnHeader[]{
				this.ESNColumnHeader,
				this.TIFWVersionColumnHeader,
				this.COMSColumnHeader
			} );
			myFirmwareESNListView.Name = "myFirmwareESNListView";

			ESNColumnHeader.Text = "ESN";
			ESNColumnHeader.Width = 68;

			TIFWVersionColumnHeader.Text = "FW Ver";
			TIFWVersionColumnHeader.Width = 81;

			COMSColumnHeader.Text = "COM";
		}

		string myErrorString = "";
		ListView myFirmwareESNListView = new ListView();
		ColumnHeader ESNColumnHeader = new ColumnHeader();
		ColumnHeader TIFWVersionColumnHeader = new ColumnHeader();
		ColumnHeader COMSColumnHeader = new ColumnHeader();
		bool testNotDone = true;
		byte[] QueryVibStatus = new byte[] { 0xAA, 0x05, 0x4B, 0x0E, 0x38 };
		internal UInt32 timerCount;
		/// <summary>
		/// 0x0FFFFFFF minutes serves as "no limit" when timed testing is off.
		/// </summary>
		internal UInt32 timeoutMinutes = 0x0FFFFFFF;
		internal int selectedESN;
		internal string myCOMSTExt = "COM";
		internal int my9600;
		GeneralLogWrite logWrite = GeneralLogWrite.getInstance();
		internal byte errorCount;
		internal byte min;
		internal byte max;
		internal bool AppendNow;

        /// <summary>
        /// Form constructor.
        /// </summary>
        /// <param name="pLVIA">the units to choose from, each with its ESN, firmware and port.</param>
        /// <param name="parentForm">the main configuration form.</param>
		public vibSensorTestingForm( ListViewItem[] pLVIA, geminiConfigToolForm parentForm)
		{
			this.parentForm = parentForm;

			InitializeComponent();

			Setup_Form();
			foreach ( ListViewItem x in pLVIA )
			{
				// SubItems 0, 1 and 2 must be ESN, firmware and COM port. Items go into the list
				// and the combo in the same order, so a combo index picks the matching row.
				myFirmwareESNListView.Items.Add( new ListViewItem( new string[]{ x.SubItems[0].Text, 
					x.SubItems[1].Text, x.SubItems[2].Text}));
				SMARTONE_ComboBox.Items.Add(x.SubItems[0].Text);
			}
			// Throws if pLVIA is empty, so at least one unit must be passed.
			SMARTONE_ComboBox.SelectedIndex = 0;
			sCOMSError.Clear();
			sCOMSError.setArraySize( myFirmwareESNListView.Items.Count );
		}

        /// <summary>
        /// Checkbox check change event. Enables and disables controls based on checkbox state.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		void timedTestingCheckBox_CheckedChanged(object sender, EventArgs e)
		{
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
		/// Start test button.  Grey out test button.  Start vibration testing timer.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        private void startTestButton_Click(object sender, EventArgs e)
        {	
        	ListViewItem tLVI = new ListViewItem();
			testNotDone = true;

			timerCount = 0;

            if (vibOutRichTextBox.TextLength != 0)
			{
				if (MessageBox.Show(String.Format("All readings will be lost!\nClick Yes to continue. Click No to abort."), "Clear and Start Testing", MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					vibOutRichTextBox.Clear();
					minTextBox.Text = string.Empty;
					maxTextBox.Text = string.Empty;
					currentTextBox.Text = string.Empty;
				}
				else
				{
					return;
				}
			}

			if ( SMARTONE_ComboBox.Items.Count == 1) {
				tLVI = myFirmwareESNListView.Items[0];
				tLVI.Selected = true;
			}

			int listSelectedIndex = SMARTONE_ComboBox.SelectedIndex;

			if (listSelectedIndex < 0)
			{
				MessageBox.Show("Please Try Again", "Error");
				return;
			}

			tLVI = myFirmwareESNListView.Items[listSelectedIndex];
			tLVI.Selected = true;
			myCOMSTExt = tLVI.SubItems[2].Text;
			// The ESN text must parse as an int, or this throws FormatException.
			selectedESN = Convert.ToInt32( tLVI.SubItems[0].Text );

			SMARTONE_ComboBox.Enabled = false;
			timedTestingCheckBox.Enabled = false;

			bool COMPresent = false;
			// The saved port name must match a current port name exactly, including case.
			foreach( string COMSName_Ext in SerialPort.GetPortNames())
			{
			    if ( COMSName_Ext == myCOMSTExt)
			    {
			    	COMPresent = true;
			    }
			}

			if ( !COMPresent )
			{
				MessageBox.Show("Unit is no longer attached or driver\nis no longer recognized by Windows.","Error",
				    MessageBoxButtons.OK, MessageBoxIcon.Error);
				SMARTONE_ComboBox.Enabled = true;
				timedTestingCheckBox.Enabled = true;
				return;
			}

			vibTimer.Interval = 32000;

			if ( timedTestingCheckBox.Checked )
			{
				// The NUD limits this to 3–240 minutes.
				timeoutMinutes = Convert.ToUInt32(VST_MinutesOfTesting_NUD.Value);
			}
			else
			{
				timeoutMinutes = 0x0FFFFFFF;
			}

			if ( MessageBox.Show( "Updates will occur every minute. \nTo stop this test, simply press\nthe Stop button.","Vibration Testing",
				MessageBoxButtons.OKCancel, MessageBoxIcon.Information ) != DialogResult.OK )
			{
				SMARTONE_ComboBox.Enabled = true;
				timedTestingCheckBox.Enabled = true;
				return;
			}

			Cursor = Cursors.WaitCursor;
			vibOutRichTextBox.SelectionFont = ( new System.Drawing.Font( vibOutRichTextBox.SelectionFont.FontFamily, 10.0F, System.Drawing.FontStyle.Bold ) );
			vibOutRichTextBox.AppendText( "Test Started" );
			vibOutRichTextBox.SelectionFont = ( new System.Drawing.Font( vibOutRichTextBox.SelectionFont.FontFamily, 10.0F, System.Drawing.FontStyle.Regular ) );

			startTestButton.Enabled = false;
			Refresh();
			System.Threading.Thread.Sleep(300);

            if (parentForm.getBluetoothRadioButton().Checked)
            {
                subscribeBluetoothEvent();
			    bluetoothCommand.sendMessage(BluetoothCommandType.QueryVibrationSensitivity, selectedESN, QueryVibStatus);
            }
            else if (parentForm.getSerialPortRadioButton().Checked)
            {
                // The port is opened only to send one query and is closed again; no reply is read
                // here.
                using ( SerialPort thisSerialPort = new SerialPort(myCOMSTExt, 9600, Parity.None, 8, StopBits.One ) )
				{
					thisSerialPort.DtrEnable = false;
				    try
                    {
						if ( thisSerialPort.IsOpen )
						{
							thisSerialPort.Close();
						}
						thisSerialPort.DtrEnable = true;
						// DTR is raised before opening, and the write waits 1.5 s after opening.
						thisSerialPort.Open();
						System.Threading.Thread.Sleep( 1500 );
						// Byte 1 of the query holds its own frame length (0x05), so the whole
						// 5-byte array is sent.
						thisSerialPort.Write( QueryVibStatus, 0, QueryVibStatus[1] );
						logWrite.generalLogWriting("thisSerialPort.Write( QueryVibStatus, 0, QueryVibStatus [ 1 ] );");
				    }
	                finally{
						if ( thisSerialPort.IsOpen )
						{
							thisSerialPort.Close();
						}
				    }
				}
            }

			vibTimer.Start();
			Cursor = Cursors.Default;
			// This loop keeps the Start handler running until the test ends, with DoEvents letting
			// ticks, replies and the Stop button through. It ends on Stop, on a set DialogResult,
			// or when timerCount / 2 reaches timeoutMinutes. For example, 5 timed minutes end at
			// timerCount 10.
			while ( ( testNotDone ) && ( DialogResult == DialogResult.None ) && ( ( timerCount / 2 ) < timeoutMinutes ) )
			{
				Application.DoEvents();
			}
			if ( vibTimer.Enabled )
			{
				vibTimer.Stop();
			}
			vibOutRichTextBox.SelectionFont = ( new System.Drawing.Font( vibOutRichTextBox.SelectionFont.FontFamily, 10.0F, System.Drawing.FontStyle.Bold ) );
			vibOutRichTextBox.AppendText( "\nTest Done" );
			vibOutRichTextBox.SelectionFont = ( new System.Drawing.Font( vibOutRichTextBox.SelectionFont.FontFamily, 10.0F, System.Drawing.FontStyle.Regular ) );
			startTestButton.Enabled = true;
			SMARTONE_ComboBox.Enabled = true;
			timedTestingCheckBox.Enabled = true;
			
        }

		/// <summary>
		/// Stop test button.  Ungrey test button.  Stop vibration testing timer.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        private void stopTestButton_Click(object sender, EventArgs e)
        {
            testNotDone = false;
            timedTestingCheckBox.Enabled = true;
            SMARTONE_ComboBox.Enabled = true;
            vibTimer.Stop();
        }

		/// <summary>
		/// Activates this form when it is loaded.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        private void vibSensorTestingForm_Load(object sender, EventArgs e)
        {
			Activate();
        }

        byte ErrorCOMsArrayIndex;

        /// <summary>
        /// Vib testing timer.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void vibTimer_Tick(object sender, EventArgs e)
        {
			byte Index_and_Checksum = 0;
			int Length = 0;
			bool return_message_complete = false;
			byte vibrationValue = 0;
			byte[] return_message = new byte[ 50 ];

			// Only the first tick waits 32 s (set at Start); every later tick is 30 s apart. That
			// makes two ticks per minute, which is why timerCount / 2 is read as minutes
			// everywhere.
			vibTimer.Interval = 30000;

			// Stops ticking once the minute count passes the limit. This also covers the Bluetooth
			// path, where ticks alone do not advance timerCount.
			if ((timerCount / 2 ) >= ( timeoutMinutes + 1))
			{
				logWrite.generalLogWriting( "vibTimer.Stop()" );
				vibTimer.Stop();
				return;
			}

			Index_and_Checksum = 0;
			Array.Clear(return_message,0,return_message.Length);

			if ( parentForm.getBluetoothRadioButton().Checked )
			{
				subscribeBluetoothEvent();
				bluetoothCommand.sendMessage(BluetoothCommandType.QueryVibrationSensitivity, selectedESN, QueryVibStatus);
				return;
			}
			else if ( parentForm.getSerialPortRadioButton().Checked )
			{
				using ( SerialPort mySerialPort = new SerialPort(myCOMSTExt, 9600, Parity.None, 8, StopBits.One ) )
				{
		            try
		            {
						if ( mySerialPort.IsOpen )
						{
							mySerialPort.Close();
						}

						mySerialPort.DtrEnable = true;

						mySerialPort.Open();
						logWrite.generalLogWriting("mySerialPort.Open()");
						System.Threading.Thread.Sleep( 1500 );
						mySerialPort.Write( QueryVibStatus, 0, QueryVibStatus[1] );
						logWrite.generalLogWriting("mySerialPort.Write( QueryVibStatus, 0, QueryVibStatus [ 1 ] ) */*");
						// A missing byte throws TimeoutException after 2 s, which the catch counts
						// as a failure.
						mySerialPort.ReadTimeout = 2000;

						while ( ! return_message_complete )
						{
							// Reads one byte at a time. After the post-increment,
							// Index_and_Checksum is the number of bytes held.
							mySerialPort.Read( return_message, Index_and_Checksum++, 1);
							// The reply must start with 0xAA; any other first byte restarts the
							// frame at offset 0.
							if ( return_message[0] == 0xAA )
							{
								logWrite.generalLogWriting(return_message[1] + " [1]");
								logWrite.generalLogWriting(return_message[2] + " [2]");
								if ( Index_and_Checksum >= 2 )
								{
									logWrite.generalLogWriting( "AA - 1" );
									if ( Index_and_Checksum == 2 )
									{
										logWrite.generalLogWriting( "AA - 2" );
										// Byte 1 of the reply is its total length, so the payload
										// is that minus 5. A payload over 45 could not fit the
										// 50-byte buffer, so the read stops there.
										Length = return_message[ 1 ] - 5;
									}
									if ( Length > 45 )
									{
										logWrite.generalLogWriting( "AA - 3" );
										Index_and_Checksum = 0;
										return_message_complete = true;
									}
									else if ( return_message[ 1 ] > 0 )
									{
										// The frame is complete once the byte count reaches the
										// length given in byte 1.
										if ( Index_and_Checksum >= return_message[ 1 ] )
										{
											logWrite.generalLogWriting( "AA - 4" );
											Index_and_Checksum = 0;
											return_message_complete = true;
										}
									}
								}
							}
							else
							{
								Index_and_Checksum = 0;
							}
						}
						if ( CRCFunctions.Check16CRC( return_message ) )
						{
							logWrite.generalLogWriting( "crc check /*/" );
	
							// A reply must echo the query's command byte (QueryVibStatus[2]); any
							// other command is counted as an error.
							if ( return_message[ 2 ] != 0x4B )
							{
								logWrite.generalLogWriting( "crc check" );
								sCOMSError.sErrorArray[ ErrorCOMsArrayIndex ] = "Error -> 0x" + QueryVibStatus[2].ToString( "X" );
								sCOMSError.sErrorCOMsArray[ ErrorCOMsArrayIndex++ ] = myCOMSTExt;
								sCOMSError.sCRCErrorFlag = true;
								errorCount ++;
							}
							else
							{
								// Only the low 7 bits are the reading, so the value is 0–127.
								vibrationValue = Convert.ToByte( return_message[ 4 ] & 0x7F );
								logWrite.generalLogWriting( "Vibration value received: " + return_message[ 4 ] );
								
								// Only every second reading is shown, so the list gets one line
								// per minute. AppendNow starts false, so the reading at timerCount
								// 0 is skipped and the one at timerCount 1 is shown as minute 1.
								// Then 2 is skipped and 3 is shown as minute 2.
								if ( AppendNow )
								{
									// True only for the first shown reading (timerCount 0 or 1),
									// which seeds min and max before they are compared.
									if ( ( timerCount / 2 + 1 ) == 1 )
									{
										max = min = vibrationValue;
										minTextBox.Text = vibrationValue.ToString();
										maxTextBox.Text = vibrationValue.ToString();
										currentTextBox.Text = vibrationValue.ToString();
									}
									logWrite.generalLogWriting( "appendNow" );
									currentTextBox.Text = vibrationValue.ToString();
									
									if ( vibrationValue < min )
									{
										minTextBox.Text = vibrationValue.ToString();
										min = vibrationValue;
									}
									if ( vibrationValue > max )
									{
										maxTextBox.Text = vibrationValue.ToString();
										max = vibrationValue;
									}
									vibOutRichTextBox.AppendText( "\n" + (timerCount / 2 + 1).ToString() + " - " + vibrationValue.ToString( ));
									logWrite.generalLogWriting( "\n" + (timerCount / 2 + 1).ToString() + " - * " + vibrationValue.ToString( ));
									vibOutRichTextBox.SelectionStart = vibOutRichTextBox.TextLength;
									vibOutRichTextBox.ScrollToCaret( );
									AppendNow = false;
								}
								else
								{
									AppendNow = true;
								}
								// Only a valid reading resets the count, so three failures in a
								// row end the test. Failures are a bad CRC, a wrong reply command
								// or an exception such as a read timeout.
								errorCount = 0;
							}
						}
						else
						{
							vibOutRichTextBox.AppendText( "\n" + (timerCount / 2).ToString() + " - Error" );
							sCOMSError.sErrorArray[ ErrorCOMsArrayIndex ] = "CRC Error -> 0x" + QueryVibStatus[2].ToString( "X" );
							sCOMSError.sErrorCOMsArray[ ErrorCOMsArrayIndex++ ] = myCOMSTExt;
							sCOMSError.sCRCErrorFlag = true;
							errorCount ++;
						}
						Array.Clear(return_message,0,return_message.Length);
						return_message_complete = false;
		            }
		            catch(Exception error)
		            {
		            	errorCount ++;
		            	myErrorString = error.Message;
		            }
		            finally{
						// Checked after every attempt, including successful ones. The test stops
						// on the third straight failure.
						if ( errorCount >= 3 )
						{
							testNotDone = false;
							vibTimer.Stop();
							MessageBox.Show( myErrorString.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
						}
						if ( mySerialPort.IsOpen )
						{
							mySerialPort.Close();
						}
		            }
				}

				// Incremented after every serial attempt, failed or not, so errors still advance
				// the minute clock. The Bluetooth path returns before this line and advances
				// timerCount in messageSent instead.
				timerCount++;
			}
        }

		private void messageSent(object sender, MessageSentEventArgs e)
		{
			// Any reply ends the subscription, even one of another type, so each query must
			// subscribe again (see the timer tick).
			unsubscribeBluetoothEvent();

			if( e.type !=  BluetoothCommandType.QueryVibrationSensitivity)
			{
				return;
			}

			byte vibrationValue = Convert.ToByte(e.returnMsg[4] & 0x7F);
			if (AppendNow)
			{
				if ((timerCount / 2 + 1) == 1)
				{
					max = min = vibrationValue;
					minTextBox.Text = vibrationValue.ToString();
					maxTextBox.Text = vibrationValue.ToString();
					currentTextBox.Text = vibrationValue.ToString();
				}
				logWrite.generalLogWriting("appendNow");
				currentTextBox.Text = vibrationValue.ToString();

				if (vibrationValue < min)
				{
					minTextBox.Text = vibrationValue.ToString();
					min = vibrationValue;
				}
				if (vibrationValue > max)
				{
					maxTextBox.Text = vibrationValue.ToString();
					max = vibrationValue;
				}
				vibOutRichTextBox.AppendText("\n" + (timerCount / 2 + 1).ToString() + " - " + vibrationValue.ToString());
				logWrite.generalLogWriting("\n" + (timerCount / 2 + 1).ToString() + " - * " + vibrationValue.ToString());
				vibOutRichTextBox.SelectionStart = vibOutRichTextBox.TextLength;
				vibOutRichTextBox.ScrollToCaret();
				AppendNow = false;
			}
			else
			{
				AppendNow = true;
			}
			timerCount++;
		}

		private void showBluetoothError(object sender, BluetoothCommandErrorEventArgs e)
		{
            MessageBox.Show(e.errorMsg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			unsubscribeBluetoothEvent();
		}


        private bool isListeningBluetoothEvent;

        private void subscribeBluetoothEvent()
        {
            // The flag keeps the handlers from being added twice. A second copy would run
            // messageSent twice per reply, toggling AppendNow and advancing timerCount twice.
            if (isListeningBluetoothEvent)
                return;

            bluetoothCommand.messageSentEvent += new Bluetooth.Events.UIEvents.MessageSentEvent(messageSent);
            bluetoothCommand.errorOccurredEvent += new Bluetooth.Events.UIEvents.ErrorEvent(showBluetoothError);
            isListeningBluetoothEvent = true;
        }

        private void unsubscribeBluetoothEvent()
        {
            if (!isListeningBluetoothEvent)
                return;

            bluetoothCommand.messageSentEvent -= new Bluetooth.Events.UIEvents.MessageSentEvent(messageSent);
            bluetoothCommand.errorOccurredEvent -= new Bluetooth.Events.UIEvents.ErrorEvent(showBluetoothError);
            isListeningBluetoothEvent = false;
        }
        /// <summary>
        /// Releases the form's components and stops listening for a Bluetooth reply still due.
        /// </summary>
        /// <param name="disposing">true to release managed resources.</param>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && (components != null) )
			{
				components.Dispose();
			}
			// Runs whether or not disposing is true, so the shared BluetoothCommand instance keeps
			// no handler pointing at this form.
			unsubscribeBluetoothEvent();
			base.Dispose( disposing );
		}
        /// <summary>
        /// Creates components and properties for vib testing form.
        /// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(vibSensorTestingForm));
			this.components = new System.ComponentModel.Container();
			this.startTestButton = new System.Windows.Forms.Button();
			this.stopTestButton = new System.Windows.Forms.Button();
			this.VSTGroupBox = new System.Windows.Forms.GroupBox();
			this.sensitivityOfPreMinGroupBox = new System.Windows.Forms.GroupBox();
			this.currentTextBox = new System.Windows.Forms.TextBox();
			this.minimumLabel = new System.Windows.Forms.Label();
			this.vibOutRichTextBox = new System.Windows.Forms.RichTextBox();
			this.currentLabel = new System.Windows.Forms.Label();
			this.maximumLabel = new System.Windows.Forms.Label();
			this.maxTextBox = new System.Windows.Forms.TextBox();
			this.minTextBox = new System.Windows.Forms.TextBox();
			this.SMARTONE_ComboBox = new System.Windows.Forms.ComboBox();
			this.VST_MinutesOfTestingPanel = new System.Windows.Forms.Panel();
			this.minuteOfTestingLabel = new System.Windows.Forms.Label();
			this.VST_MinutesOfTesting_NUD = new myNUD();
			this.timedTestingCheckBox = new System.Windows.Forms.CheckBox();
			this.smartoneLabel = new System.Windows.Forms.Label();
			this.ttLabel = new System.Windows.Forms.Label();
			this.vibTestSerialPort = new System.IO.Ports.SerialPort(this.components);
			this.vibTimer = new System.Windows.Forms.Timer(this.components);
			this.VSTGroupBox.SuspendLayout();
			this.sensitivityOfPreMinGroupBox.SuspendLayout();
			this.VST_MinutesOfTestingPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.VST_MinutesOfTesting_NUD)).BeginInit();
			this.SuspendLayout();
			//
			// startTestButton
			//
			this.startTestButton.Location = new System.Drawing.Point(112, 278);
			this.startTestButton.Name = "startTestButton";
			this.startTestButton.Size = new System.Drawing.Size(68, 22);
			this.startTestButton.TabIndex = 2;
			this.startTestButton.Text = "Start";
			this.startTestButton.UseVisualStyleBackColor = true;
			this.startTestButton.Click += new System.EventHandler(this.startTestButton_Click);
			//
			// stopTestButton
			//
			this.stopTestButton.Location = new System.Drawing.Point(185, 278);
			this.stopTestButton.Name = "stopTestButton";
			this.stopTestButton.Size = new System.Drawing.Size(68, 22);
			this.stopTestButton.TabIndex = 1;
			this.stopTestButton.Text = "Stop";
			this.stopTestButton.UseVisualStyleBackColor = true;
			this.stopTestButton.Click += new System.EventHandler(this.stopTestButton_Click);
			//
			// VSTGroupBox
			//
			this.VSTGroupBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.VSTGroupBox.Controls.Add(this.sensitivityOfPreMinGroupBox);
			this.VSTGroupBox.Controls.Add(this.SMARTONE_ComboBox);
			this.VSTGroupBox.Controls.Add(this.VST_MinutesOfTestingPanel);
			this.VSTGroupBox.Controls.Add(this.timedTestingCheckBox);
			this.VSTGroupBox.Controls.Add(this.smartoneLabel);
			this.VSTGroupBox.Controls.Add(this.ttLabel);
			this.VSTGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.VSTGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.0F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.VSTGroupBox.ForeColor = System.Drawing.Color.Black;
			this.VSTGroupBox.Location = new System.Drawing.Point(12, 4);
			this.VSTGroupBox.Name = "VSTGroupBox";
			this.VSTGroupBox.Size = new System.Drawing.Size(341, 268);
			this.VSTGroupBox.TabIndex = 0;
			this.VSTGroupBox.TabStop = false;
			this.VSTGroupBox.UseCompatibleTextRendering = true;
			//
			// sensitivityOfPreMinGroupBox
			//
			this.sensitivityOfPreMinGroupBox.Controls.Add(this.currentTextBox);
			this.sensitivityOfPreMinGroupBox.Controls.Add(this.minimumLabel);
			this.sensitivityOfPreMinGroupBox.Controls.Add(this.vibOutRichTextBox);
			this.sensitivityOfPreMinGroupBox.Controls.Add(this.currentLabel);
			this.sensitivityOfPreMinGroupBox.Controls.Add(this.maximumLabel);
			this.sensitivityOfPreMinGroupBox.Controls.Add(this.maxTextBox);
			this.sensitivityOfPreMinGroupBox.Controls.Add(this.minTextBox);
			this.sensitivityOfPreMinGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.sensitivityOfPreMinGroupBox.Location = new System.Drawing.Point(6, 102);
			this.sensitivityOfPreMinGroupBox.Name = "sensitivityOfPreMinGroupBox";
			this.sensitivityOfPreMinGroupBox.Size = new System.Drawing.Size(329, 160);
			this.sensitivityOfPreMinGroupBox.TabIndex = 0;
			this.sensitivityOfPreMinGroupBox.TabStop = false;
			this.sensitivityOfPreMinGroupBox.Text = "Sensitivity of Previous Minute";
			//
			// currentTextBox
			//
			this.currentTextBox.BackColor = System.Drawing.Color.White;
			this.currentTextBox.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.currentTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.currentTextBox.ForeColor = System.Drawing.Color.RoyalBlue;
			this.currentTextBox.Location = new System.Drawing.Point(63, 74);
			this.currentTextBox.MaxLength = 5;
			this.currentTextBox.Name = "currentTextBox";
			this.currentTextBox.ReadOnly = true;
			this.currentTextBox.ShortcutsEnabled = false;
			this.currentTextBox.Size = new System.Drawing.Size(29, 29);
			this.currentTextBox.TabIndex = 0;
			//
			// minimumLabel
			//
			this.minimumLabel.AutoSize = true;
			this.minimumLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.minimumLabel.Location = new System.Drawing.Point(20, 58);
			this.minimumLabel.Name = "minimumLabel";
			this.minimumLabel.Size = new System.Drawing.Size(24, 13);
			this.minimumLabel.TabIndex = 1;
			this.minimumLabel.Text = "Min";
			//
			// vibOutRichTextBox
			//
			this.vibOutRichTextBox.BackColor = System.Drawing.Color.White;
			this.vibOutRichTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.vibOutRichTextBox.ForeColor = System.Drawing.Color.Black;
			this.vibOutRichTextBox.Location = new System.Drawing.Point(175, 23);
			this.vibOutRichTextBox.MaxLength = 5000;
			this.vibOutRichTextBox.Name = "vibOutRichTextBox";
			this.vibOutRichTextBox.ReadOnly = true;
			this.vibOutRichTextBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
			this.vibOutRichTextBox.Size = new System.Drawing.Size(137, 114);
			this.vibOutRichTextBox.TabIndex = 2;
			this.vibOutRichTextBox.Text = "";
			//
			// currentLabel
			//
			this.currentLabel.AutoSize = true;
			this.currentLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.currentLabel.Location = new System.Drawing.Point(57, 58);
			this.currentLabel.Name = "currentLabel";
			this.currentLabel.Size = new System.Drawing.Size(41, 13);
			this.currentLabel.TabIndex = 3;
			this.currentLabel.Text = "Current";
			//
			// maximumLabel
			//
			this.maximumLabel.AutoSize = true;
			this.maximumLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.maximumLabel.Location = new System.Drawing.Point(109, 58);
			this.maximumLabel.Name = "maximumLabel";
			this.maximumLabel.Size = new System.Drawing.Size(27, 13);
			this.maximumLabel.TabIndex = 4;
			this.maximumLabel.Text = "Max";
			//
			// maxTextBox
			//
			this.maxTextBox.BackColor = System.Drawing.Color.White;
			this.maxTextBox.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.maxTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.maxTextBox.ForeColor = System.Drawing.Color.RoyalBlue;
			this.maxTextBox.Location = new System.Drawing.Point(108, 74);
			this.maxTextBox.MaxLength = 5;
			this.maxTextBox.Name = "maxTextBox";
			this.maxTextBox.ReadOnly = true;
			this.maxTextBox.ShortcutsEnabled = false;
			this.maxTextBox.Size = new System.Drawing.Size(29, 29);
			this.maxTextBox.TabIndex = 5;
			//
			// minTextBox
			//
			this.minTextBox.BackColor = System.Drawing.Color.White;
			this.minTextBox.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.minTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.minTextBox.ForeColor = System.Drawing.Color.RoyalBlue;
			this.minTextBox.Location = new System.Drawing.Point(18, 74);
			this.minTextBox.MaxLength = 5;
			this.minTextBox.Name = "minTextBox";
			this.minTextBox.ReadOnly = true;
			this.minTextBox.ShortcutsEnabled = false;
			this.minTextBox.Size = new System.Drawing.Size(29, 29);
			this.minTextBox.TabIndex = 6;
			//
			// SMARTONE_ComboBox
			//
			this.SMARTONE_ComboBox.BackColor = System.Drawing.Color.White;
			this.SMARTONE_ComboBox.Cursor = System.Windows.Forms.Cursors.Hand;
			this.SMARTONE_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.SMARTONE_ComboBox.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.SMARTONE_ComboBox.ForeColor = System.Drawing.Color.Black;
			this.SMARTONE_ComboBox.FormattingEnabled = true;
			this.SMARTONE_ComboBox.Location = new System.Drawing.Point(24, 54);
			this.SMARTONE_ComboBox.Name = "SMARTONE_ComboBox";
			this.SMARTONE_ComboBox.Size = new System.Drawing.Size(112, 22);
			this.SMARTONE_ComboBox.TabIndex = 1;
			//
			// VST_MinutesOfTestingPanel
			//
			this.VST_MinutesOfTestingPanel.Controls.Add(this.minuteOfTestingLabel);
			this.VST_MinutesOfTestingPanel.Controls.Add(this.VST_MinutesOfTesting_NUD);
			this.VST_MinutesOfTestingPanel.Enabled = false;
			this.VST_MinutesOfTestingPanel.Location = new System.Drawing.Point(209, 54);
			this.VST_MinutesOfTestingPanel.Name = "VST_MinutesOfTestingPanel";
			this.VST_MinutesOfTestingPanel.Size = new System.Drawing.Size(117, 42);
			this.VST_MinutesOfTestingPanel.TabIndex = 2;
			//
			// minuteOfTestingLabel
			//
			this.minuteOfTestingLabel.AutoSize = true;
			this.minuteOfTestingLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.minuteOfTestingLabel.Location = new System.Drawing.Point(11, 2);
			this.minuteOfTestingLabel.Name = "minuteOfTestingLabel";
			this.minuteOfTestingLabel.Size = new System.Drawing.Size(94, 13);
			this.minuteOfTestingLabel.TabIndex = 0;
			this.minuteOfTestingLabel.Text = "Minutes of Testing";
			//
			// VST_MinutesOfTesting_NUD
			//
			this.VST_MinutesOfTesting_NUD.Cursor = System.Windows.Forms.Cursors.Hand;
			this.VST_MinutesOfTesting_NUD.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.VST_MinutesOfTesting_NUD.ForeColor = System.Drawing.Color.Black;
			this.VST_MinutesOfTesting_NUD.Location = new System.Drawing.Point(53, 18);
			this.VST_MinutesOfTesting_NUD.Maximum = new decimal(new int[] {
			240,
			0,
			0,
			0});
			this.VST_MinutesOfTesting_NUD.Minimum = new decimal(new int[] {
			3,
			0,
			0,
			0});
			this.VST_MinutesOfTesting_NUD.Name = "VST_MinutesOfTesting_NUD";
			this.VST_MinutesOfTesting_NUD.Size = new System.Drawing.Size(49, 20);
			this.VST_MinutesOfTesting_NUD.TabIndex = 1;
			this.VST_MinutesOfTesting_NUD.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.VST_MinutesOfTesting_NUD.Value = new decimal(new int[] {
			5,
			0,
			0,
			0});
			//
			// timedTestingCheckBox
			//
			this.timedTestingCheckBox.AutoSize = true;
			this.timedTestingCheckBox.Cursor = System.Windows.Forms.Cursors.Hand;
			this.timedTestingCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.timedTestingCheckBox.Location = new System.Drawing.Point(262, 27);
			this.timedTestingCheckBox.Name = "timedTestingCheckBox";
			this.timedTestingCheckBox.Size = new System.Drawing.Size(65, 17);
			this.timedTestingCheckBox.TabIndex = 3;
			this.timedTestingCheckBox.Text = "Enabled";
			this.timedTestingCheckBox.UseVisualStyleBackColor = true;
			this.timedTestingCheckBox.CheckedChanged += new System.EventHandler(this.timedTestingCheckBox_CheckedChanged);
			//
			// smartoneLabel
			//
			this.smartoneLabel.AutoSize = true;
			this.smartoneLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.smartoneLabel.Location = new System.Drawing.Point(24, 28);
			this.smartoneLabel.Name = "smartoneLabel";
			this.smartoneLabel.Size = new System.Drawing.Size(89, 15);
			this.smartoneLabel.TabIndex = 4;
			this.smartoneLabel.Text = "SMARTONE(s)";
			//
			// ttLabel
			//
			this.ttLabel.AutoSize = true;
			this.ttLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ttLabel.Location = new System.Drawing.Point(171, 28);
			this.ttLabel.Name = "ttLabel";
			this.ttLabel.Size = new System.Drawing.Size(74, 13);
			this.ttLabel.TabIndex = 5;
			this.ttLabel.Text = "Timed Testing";
			//
			// vibTestSerialPort
			//
			this.vibTestSerialPort.ReadBufferSize = 50;
			this.vibTestSerialPort.ReadTimeout = 500;
			this.vibTestSerialPort.WriteBufferSize = 50;
			//
			// vibTimer
			//
			this.vibTimer.Interval = 65000;
			this.vibTimer.Tick += new System.EventHandler(this.vibTimer_Tick);
			//
			// vibSensorTestingForm
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.White;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.ClientSize = new System.Drawing.Size(365, 312);
			this.Controls.Add(this.VSTGroupBox);
			this.Controls.Add(this.stopTestButton);
			this.Controls.Add(this.startTestButton);
			this.DoubleBuffered = true;
			this.ForeColor = System.Drawing.Color.Black;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "vibSensorTestingForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Vibration Sensor Testing";
			this.Load += new System.EventHandler(this.vibSensorTestingForm_Load);
			this.VSTGroupBox.ResumeLayout(false);
			this.VSTGroupBox.PerformLayout();
			this.sensitivityOfPreMinGroupBox.ResumeLayout(false);
			this.sensitivityOfPreMinGroupBox.PerformLayout();
			this.VST_MinutesOfTestingPanel.ResumeLayout(false);
			this.VST_MinutesOfTestingPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.VST_MinutesOfTesting_NUD)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
