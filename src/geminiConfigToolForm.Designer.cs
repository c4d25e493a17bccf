using System;
using System.Drawing;
using System.Windows.Forms;

namespace SMARTONEB
{
    partial class geminiConfigToolForm
    {
        /// <summary>
        /// Puts a control into its container with its text and bounds, and hands it back so it can
        /// be stored in its field. A null text leaves the control's own text alone.
        /// </summary>
        private static T place<T>(Control parent, T control, string text, int x, int y, int width, int height) where T : Control
        {
            if (text != null)
            {
                control.Text = text;
            }
            control.Bounds = new Rectangle(x, y, width, height);
            parent.Controls.Add(control);
            return control;
        }

        private static myNUD nud(Control parent, int x, int y, decimal maximum)
        {
            myNUD box = place(parent, new myNUD(), null, x, y, 50, 20);
            box.Maximum = maximum;
            return box;
        }

        /// <summary>
        /// Days, hours and minutes boxes with their unit labels, side by side from (x, y).
        /// </summary>
        private static void dhm(Control parent, int x, int y, out myNUD days, out myNUD hours, out myNUD mins,
                                out Label daysText, out Label hoursText, out Label minsText)
        {
            days = nud(parent, x, y, 45);
            daysText = place(parent, new Label(), "days", x + 52, y + 3, 32, 16);
            hours = nud(parent, x + 86, y, 23);
            hoursText = place(parent, new Label(), "hours", x + 138, y + 3, 36, 16);
            mins = nud(parent, x + 176, y, 59);
            minsText = place(parent, new Label(), "mins", x + 228, y + 3, 32, 16);
        }

        private static TabPage tab(TabControl tabControl, string text)
        {
            TabPage page = new TabPage(text);
            tabControl.TabPages.Add(page);
            return page;
        }

        private static void onValueChanged(EventHandler handler, params myNUD[] boxes)
        {
            foreach (myNUD box in boxes)
            {
                box.ValueChanged += handler;
            }
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SuspendLayout();

            // Window buttons drawn by the form itself, since it has no frame.
            this.questionMarkButton = place(this, new Button(), "?", 904, 1, 28, 22);
            this.minimizeButton = place(this, new Button(), "-", 936, 1, 28, 22);
            this.redXButton = place(this, new Button(), "X", 968, 1, 28, 22);
            this.pictureBox1 = place(this, new PictureBox(), null, 10, 28, 32, 32);
            this.pictureBox2 = place(this, new PictureBox(), null, 958, 28, 32, 32);
            this.dividerLabel = place(this, new Label(), "", 10, 64, 980, 2);
            this.dividerLabel.BorderStyle = BorderStyle.Fixed3D;

            // Tabs of the configuration.
            this.MineControl1 = place(this, new TabControl(), null, 10, 72, 640, 560);
            this.modeOfOperationTabPage = tab(MineControl1, "Mode of Operation");
            this.motionSettingsTabPage = tab(MineControl1, "Motion Settings");
            this.locationMessagesTabPage = tab(MineControl1, "Location Messages");
            this.insideSquareTabPage = tab(MineControl1, "Inside Square");
            this.inputSettingsTabPage = tab(MineControl1, "Input Settings");
            this.optionsTabPage = tab(MineControl1, "Options");
            this.backButton = place(this, new Button(), "< Back", 10, 640, 90, 26);
            this.nextButton = place(this, new Button(), "Next >", 560, 640, 90, 26);

            // Mode of operation
            this.modeOfOperationGroupBox = place(modeOfOperationTabPage, new GroupBox(), "Mode of Operation", 8, 8, 610, 230);
            this.trackingModeRadioButton = place(modeOfOperationGroupBox, new RadioButton(), "Tracking", 15, 24, 200, 22);
            this.label3 = place(modeOfOperationGroupBox, new Label(), "Messages at an interval or at times of day.", 230, 28, 370, 16);
            this.motionModePanel = place(modeOfOperationGroupBox, new Panel(), null, 35, 50, 300, 52);
            this.wMotionReportingRadioButton = place(motionModePanel, new RadioButton(), "With Motion Reporting", 0, 2, 250, 22);
            this.woMotionReportingRadioButton = place(motionModePanel, new RadioButton(), "Without Motion Reporting", 0, 28, 250, 22);
            this.speedAndHeadingCheckbox = place(modeOfOperationGroupBox, new CheckBox(), "Speed and Heading (SmartOne Solar)", 35, 106, 300, 22);
            this.changeOfLocationModeRadioButton = place(modeOfOperationGroupBox, new RadioButton(), "Change of Location", 15, 144, 200, 22);
            this.label4 = place(modeOfOperationGroupBox, new Label(), "Messages when the unit leaves its square.", 230, 148, 370, 16);
            this.relocationModeRadioButton = place(modeOfOperationGroupBox, new RadioButton(), "Relocation", 15, 182, 200, 22);
            this.label5 = place(modeOfOperationGroupBox, new Label(), "The square moves with the unit to each new location.", 230, 186, 370, 16);

            // Motion settings
            this.motionSettingsGroupBox = place(motionSettingsTabPage, new GroupBox(), "Motion Settings", 8, 8, 610, 140);
            this.inMotionMessageCheckBox = place(motionSettingsGroupBox, new CheckBox(), "In Motion Message", 15, 22, 300, 22);
            this.inMotionMessagePanel = place(motionSettingsGroupBox, new Panel(), null, 15, 48, 580, 26);
            this.motionTrackerInMotionLabel = place(inMotionMessagePanel, new Label(), "Message interval while in motion:", 0, 4, 200, 16);
            dhm(inMotionMessagePanel, 205, 2, out inMotionIntervalDaysNUD, out inMotionIntervalHoursNUD, out inMotionIntervalMinsNUD,
                out InMotionDaysLabel, out InMotionHoursLabel, out InMotionMinsLabel);
            this.vibrationSettingsButton = place(motionSettingsGroupBox, new Button(), "Vibration Settings...", 15, 90, 190, 28);
            this.motDetectionSettingsButton = place(motionSettingsGroupBox, new Button(), "Motion Detection Settings...", 215, 90, 190, 28);
            this.vibeSensorSettingsButton2 = place(motionSettingsGroupBox, new Button(), "Vibration Sensor Settings...", 415, 90, 180, 28);
            this.vibeSensorSettingsButton2.Visible = false;
            // Kept for the welcome message, which is never offered on start, so it has no place.
            this.do_not_show = new CheckBox();
            this.do_not_show.Text = "Do not show again";

            // Location messages
            this.messagePanel = place(locationMessagesTabPage, new Panel(), null, 8, 6, 610, 28);
            this.intervalMessageRadioButton = place(messagePanel, new RadioButton(), "Interval", 0, 4, 120, 22);
            this.timesOfDayMessageRadioButton = place(messagePanel, new RadioButton(), "Time(s) of Day", 130, 4, 150, 22);
            this.messageIntervalGroupBox = place(locationMessagesTabPage, new GroupBox(), "Interval", 8, 40, 361, 122);
            dhm(messageIntervalGroupBox, 11, 22, out daysNUD, out hoursNUD, out minsNUD, out daysLabel, out hoursLabel, out minsLabel);
            this.addButton = place(messageIntervalGroupBox, new Button(), "Add", 275, 20, 75, 24);
            this.messageListBox = place(messageIntervalGroupBox, new ListBox(), null, 11, 50, 339, 30);
            this.messageListBox.Items.AddRange(new object[] { "Add Message Interval to enable Location messages", "Add a Time of Day to enable Location messages" });
            this.timeIntervalListBox = place(messageIntervalGroupBox, new ListBox(), null, 11, 50, 339, 31);
            this.removeButton = place(messageIntervalGroupBox, new Button(), "Remove", 11, 87, 75, 24);
            this.clearButton = place(messageIntervalGroupBox, new Button(), "Clear", 92, 87, 75, 24);
            this.CPU_TimePanel = place(locationMessagesTabPage, new Panel(), null, 385, 40, 230, 50);
            this.CPU_TimePanel.Visible = false;
            this.currentLocalTimeLabel = place(CPU_TimePanel, new Label(), "Local Time", 0, 0, 100, 16);
            this.localTimeListBox = place(CPU_TimePanel, new ListBox(), null, 0, 18, 100, 24);
            this.currentGMTTimeLabel = place(CPU_TimePanel, new Label(), "GMT Time", 110, 0, 100, 16);
            this.GMTTimeListBox2 = place(CPU_TimePanel, new ListBox(), null, 110, 18, 100, 24);
            this.TimesOfDay_Panel = place(locationMessagesTabPage, new Panel(), null, 385, 100, 230, 54);
            this.TimesOfDay_Panel.Visible = false;
            this.accumulationRB = place(TimesOfDay_Panel, new RadioButton(), "Accumulate", 0, 2, 200, 22);
            this.locationRadioButton = place(TimesOfDay_Panel, new RadioButton(), "Location", 0, 28, 200, 22);

            // Inside square (change of location and relocation)
            this.COL_RelAreaGroupBox = place(insideSquareTabPage, new GroupBox(), "Change of Location / Relocation Square", 8, 8, 610, 140);
            this.distanceOutsideCOLSquareLabel = place(COL_RelAreaGroupBox, new Label(), "Size of the square:", 10, 25, 190, 16);
            this.insideSquareDistanceNUD = place(COL_RelAreaGroupBox, new myNUD(), null, 205, 22, 80, 20);
            this.insideSquareDistanceComboBox = place(COL_RelAreaGroupBox, new ComboBox(), null, 290, 22, 100, 21);
            this.insideSquareDistanceComboBox.Items.AddRange(new object[] { "meters", "yards", "kilometers", "miles" });
            this.insideCOLCheckRateLabel = place(COL_RelAreaGroupBox, new Label(), "Position check interval:", 10, 53, 190, 16);
            dhm(COL_RelAreaGroupBox, 205, 50, out COLDeterminationIntervalDaysNUD, out COLDeterminationIntervalHoursNUD, out COLDeterminationIntervalMinsNUD,
                out SOVDaysLabel, out SOVHoursLabel, out SOVMinsLabel);
            this.COLDeterminationIntervalSecsNUD = nud(COL_RelAreaGroupBox, 470, 50, 59);
            this.SOVSecsLabel = place(COL_RelAreaGroupBox, new Label(), "secs", 522, 53, 32, 16);
            this.COLDeterminationIntervalSecsNUD.Visible = false;
            this.SOVSecsLabel.Visible = false;
            this.insideCOLUserConfiguration = place(COL_RelAreaGroupBox, new Label(), "Number of position checks:", 10, 81, 190, 16);
            this.userconfigurationNUD = nud(COL_RelAreaGroupBox, 205, 78, 10);
            this.userconfigurationNUD.Minimum = 1;
            this.messageIntervalInsideCOLLabel = place(COL_RelAreaGroupBox, new Label(), "Message interval inside square:", 10, 109, 190, 16);
            this.insideCOLIntervalEnabledCheckBox = place(COL_RelAreaGroupBox, new CheckBox(), "On", 205, 106, 45, 22);
            this.insideCOLIntervalNumericPanel = place(COL_RelAreaGroupBox, new Panel(), null, 255, 104, 270, 26);
            dhm(insideCOLIntervalNumericPanel, 0, 2, out intervalInsideCOLDaysNUD, out intervalInsideCOLHoursNUD, out intervalInsideCOLMinsNUD,
                out insideCOLDaysLabel, out insideCOLHoursLabel, out insideCOLMinsLabel);
            this.leavingGeoRangeGroupBox = place(insideSquareTabPage, new GroupBox(), "Outside the Square", 8, 156, 578, 172);
            this.relocationRecenteringMessagePanel = place(leavingGeoRangeGroupBox, new Panel(), null, 10, 40, 560, 48);
            this.relocationAtRestMessageCheckBox = place(relocationRecenteringMessagePanel, new CheckBox(), "Re-centering message at rest", 0, 2, 300, 22);
            this.COL_ReCenterMessageLabel = place(relocationRecenteringMessagePanel, new Label(), "The square is re-centered on the position of the message.", 0, 28, 500, 16);
            this.changeOfLocationMessagePanel = place(leavingGeoRangeGroupBox, new Panel(), null, 10, 20, 560, 56);
            this.outsideCOLAtRestIntervalCheckBox = place(changeOfLocationMessagePanel, new CheckBox(), "Message interval at rest outside the square", 0, 2, 300, 22);
            this.outsideCOLAtRestIntervalPanel = place(changeOfLocationMessagePanel, new Panel(), null, 0, 28, 560, 26);
            this.intervalOutsideCOLAtRestDaysLabel = place(outsideCOLAtRestIntervalPanel, new Label(), "Message interval at rest:", 0, 4, 250, 16);
            dhm(outsideCOLAtRestIntervalPanel, 255, 2, out intervalOutsideCOLAtRestDaysNUD, out intervalOutsideCOLAtRestHoursNUD, out intervalOutsideCOLAtRestMinsNUD,
                out atRestOutsideDaysLabel, out atRestOutsideHoursLabel, out atRestOutsideMinsLabel);
            this.messageIntervalOutsideCOLLabel = place(leavingGeoRangeGroupBox, new Label(), "Message interval in motion:", 10, 99, 250, 16);
            dhm(leavingGeoRangeGroupBox, 265, 96, out intervalOutsideCOLInMotionDaysNUD, out intervalOutsideCOLInMotionHoursNUD, out intervalOutsideCOLInMotionMinsNUD,
                out inMotionOutsideDaysLAbel, out inMotionOutsideHoursLAbel, out inMotionOutsideMinsLAbel);

            // Input settings
            this.InputContactGroup = place(inputSettingsTabPage, new GroupBox(), "Input Contact Type", 8, 2, 610, 74);
            this.tabControlContact = place(InputContactGroup, new TabControl(), null, 8, 16, 594, 52);
            this.tabPage1 = tab(tabControlContact, "Input 1");
            this.tabPage2 = tab(tabControlContact, "Input 2");
            this.wettedContactRadioButtonInput1 = place(tabPage1, new RadioButton(), "Wetted (SmartOne Solar)", 6, 2, 200, 20);
            this.dryContactRadioButtonInput1 = place(tabPage1, new RadioButton(), "Dry", 220, 2, 100, 20);
            this.wettedContactRadioButtonInput2 = place(tabPage2, new RadioButton(), "Wetted (SmartOne Solar)", 6, 2, 200, 20);
            this.dryContactRadioBoxInput2 = place(tabPage2, new RadioButton(), "Dry", 220, 2, 100, 20);

            this.inputStateMessageGroupBox = place(inputSettingsTabPage, new GroupBox(), "Input State Message", 8, 78, 610, 108);
            this.inputStateMessageTabControl = place(inputStateMessageGroupBox, new TabControl(), null, 8, 16, 594, 86);
            this.inputStateMessageInput1TabPage = tab(inputStateMessageTabControl, "Input 1");
            this.inputStateMessageInput2TabPage = tab(inputStateMessageTabControl, "Input 2");
            this.inputStateMessageVibTabPage = tab(inputStateMessageTabControl, "Vibration");
            this.input1ChangeState_EnabledCheckBox = place(inputStateMessageInput1TabPage, new CheckBox(), "Send message on change of state", 6, 4, 240, 20);
            this.input1StateLabel = place(inputStateMessageInput1TabPage, new Label(), "Send message\nwhen circuit is:", 6, 26, 120, 30);
            this.input1Panel = place(inputStateMessageInput1TabPage, new Panel(), null, 250, 0, 336, 58);
            this.input1OpensRadioButton = place(input1Panel, new RadioButton(), "Opened", 0, 2, 80, 20);
            this.input1ClosesRadioButton = place(input1Panel, new RadioButton(), "Closed", 85, 2, 80, 20);
            this.input1BothRadioButton = place(input1Panel, new RadioButton(), "Both", 170, 2, 80, 20);
            this.input1SendMessage_ComboBox = place(input1Panel, new ComboBox(), null, 0, 30, 120, 21);
            this.input2ChangeState_EnabledCheckBox = place(inputStateMessageInput2TabPage, new CheckBox(), "Send message on change of state", 6, 4, 240, 20);
            this.input2StateLabel = place(inputStateMessageInput2TabPage, new Label(), "Send message\nwhen circuit is:", 6, 26, 120, 30);
            this.input2Panel = place(inputStateMessageInput2TabPage, new Panel(), null, 250, 0, 336, 58);
            this.input2OpensRadioButton = place(input2Panel, new RadioButton(), "Opened", 0, 2, 80, 20);
            this.input2ClosesRadioButton = place(input2Panel, new RadioButton(), "Closed", 85, 2, 80, 20);
            this.input2BothRadioButton = place(input2Panel, new RadioButton(), "Both", 170, 2, 80, 20);
            this.input2SendMessage_ComboBox = place(input2Panel, new ComboBox(), null, 0, 30, 120, 21);
            this.vibChangeState_EnabledCheckBox = place(inputStateMessageVibTabPage, new CheckBox(), "Send message on change of vibration", 6, 4, 240, 20);
            this.vibPanel = place(inputStateMessageVibTabPage, new Panel(), null, 250, 0, 336, 58);
            this.vibEntersRadioButton = place(vibPanel, new RadioButton(), "Enters", 0, 2, 80, 20);
            this.vibExitsRadioButton = place(vibPanel, new RadioButton(), "Exits", 85, 2, 80, 20);
            this.vibBothRadioButton = place(vibPanel, new RadioButton(), "Both", 170, 2, 80, 20);
            this.vibSendMessage_ComboBox = place(vibPanel, new ComboBox(), null, 0, 30, 120, 21);
            foreach (ComboBox gps in new ComboBox[] { input1SendMessage_ComboBox, input2SendMessage_ComboBox, vibSendMessage_ComboBox })
            {
                gps.Items.AddRange(new object[] { "With GPS", "Without GPS" });
            }
            foreach (ComboBox box in new ComboBox[] { input1SendMessage_ComboBox, input2SendMessage_ComboBox, vibSendMessage_ComboBox, insideSquareDistanceComboBox })
            {
                box.DropDownStyle = ComboBoxStyle.DropDownList;
                box.SelectedIndex = 0;
            }

            this.inputMessageIntervalGroupBox = place(inputSettingsTabPage, new GroupBox(), "Input Message Interval", 8, 188, 610, 110);
            this.inputMessageIntervalTabControl = place(inputMessageIntervalGroupBox, new TabControl(), null, 8, 16, 330, 88);
            this.inputMessageIntervalInput1TabPage = tab(inputMessageIntervalTabControl, "Input 1");
            TabPage inputMessageIntervalInput2TabPage = tab(inputMessageIntervalTabControl, "Input 2");
            this.inputMessageIntervalVibTabPage = tab(inputMessageIntervalTabControl, "Vibration");
            this.input1Interval_EnabledCheckBox = place(inputMessageIntervalInput1TabPage, new CheckBox(), "Send messages at interval", 6, 4, 250, 20);
            this.input1IntervalLabel = place(inputMessageIntervalInput1TabPage, new Label(), "Send message\nwhen circuit is:", 6, 26, 110, 30);
            this.input1SendMessagePanel = place(inputMessageIntervalInput1TabPage, new Panel(), null, 120, 26, 200, 30);
            this.input1IntervalOpenedRadioButton = place(input1SendMessagePanel, new RadioButton(), "Opened", 0, 4, 80, 20);
            this.input1IntervalClosedRadioButton = place(input1SendMessagePanel, new RadioButton(), "Closed", 85, 4, 80, 20);
            this.input2Interval_EnabledCheckBox = place(inputMessageIntervalInput2TabPage, new CheckBox(), "Send messages at interval", 6, 4, 250, 20);
            this.input2IntervalLabel = place(inputMessageIntervalInput2TabPage, new Label(), "Send message\nwhen circuit is:", 6, 26, 110, 30);
            this.input2SendMessagePanel = place(inputMessageIntervalInput2TabPage, new Panel(), null, 120, 26, 200, 30);
            this.input2IntervalOpenedRadioButton = place(input2SendMessagePanel, new RadioButton(), "Opened", 0, 4, 80, 20);
            this.input2IntervalClosedRadioButton = place(input2SendMessagePanel, new RadioButton(), "Closed", 85, 4, 80, 20);
            this.vibInterval_EnabledCheckBox = place(inputMessageIntervalVibTabPage, new CheckBox(), "Send messages at interval", 6, 4, 250, 20);
            this.vibSendMessagePanel = place(inputMessageIntervalVibTabPage, new Panel(), null, 6, 26, 314, 30);
            this.vibIntervalSOVRadioButton = place(vibSendMessagePanel, new RadioButton(), "Vibration", 0, 4, 100, 20);
            this.vibIntervalSOLVRadioButton = place(vibSendMessagePanel, new RadioButton(), "No vibration", 110, 4, 120, 20);
            this.InputIntervalWhilePanel = place(inputMessageIntervalGroupBox, new Panel(), null, 345, 22, 260, 80);
            this.InputIntervalLabel = place(InputIntervalWhilePanel, new Label(), "Message interval while in state:", 0, 2, 250, 16);
            dhm(InputIntervalWhilePanel, 0, 24, out inputIntervalDaysNUD, out inputIntervalHoursNUD, out inputIntervalMinsNUD,
                out inputIntervalWhileDaysLabel, out inputIntervalWhileHoursLabel, out inputIntervalWhileMinsLabel);

            this.accumulateCountMessageGroupBox = place(inputSettingsTabPage, new GroupBox(), "Accumulate / Count Message", 8, 300, 610, 204);
            this.accumulateCountMessageTabControl = place(accumulateCountMessageGroupBox, new TabControl(), null, 8, 16, 594, 110);
            this.accumulateCountMessageInput1TabPage = tab(accumulateCountMessageTabControl, "Input 1");
            this.accumulateCountMessageInput2TabPage = tab(accumulateCountMessageTabControl, "Input 2");
            this.accumulateCountMessageVibTabPage = tab(accumulateCountMessageTabControl, "Vibration");
            this.accumulateInput1CheckBox = place(accumulateCountMessageInput1TabPage, new CheckBox(), "Accumulate", 6, 4, 100, 20);
            this.countInput1CheckBox = place(accumulateCountMessageInput1TabPage, new CheckBox(), "Count", 6, 30, 100, 20);
            this.accumulateCountInput1SendPanel = place(accumulateCountMessageInput1TabPage, new Panel(), null, 110, 0, 225, 56);
            this.input1AccumulateHoursLabel = place(accumulateCountInput1SendPanel, new Label(), "Send every", 0, 6, 75, 16);
            this.input1AccumHoursNUD = nud(accumulateCountInput1SendPanel, 80, 3, 10922);
            this.accumHoursInput1Label = place(accumulateCountInput1SendPanel, new Label(), "hours", 135, 6, 80, 16);
            this.input1CountEventsLabel = place(accumulateCountInput1SendPanel, new Label(), "Send every", 0, 32, 75, 16);
            this.input1CountEventsNUD = nud(accumulateCountInput1SendPanel, 80, 29, 255);
            this.countEventsInput1Label = place(accumulateCountInput1SendPanel, new Label(), "events", 135, 32, 80, 16);
            this.accumulateCountMessageInput1Panel = place(accumulateCountMessageInput1TabPage, new Panel(), null, 340, 0, 246, 56);
            this.label1 = place(accumulateCountMessageInput1Panel, new Label(), "Send message\nwhen circuit is:", 0, 2, 110, 30);
            this.accumulateCountInput1OpenedRadioButton = place(accumulateCountMessageInput1Panel, new RadioButton(), "Opened", 112, 4, 65, 20);
            this.accumulateCountInput1ClosedRadioButton = place(accumulateCountMessageInput1Panel, new RadioButton(), "Closed", 180, 4, 65, 20);
            this.sendAccumCountInput1Label = place(accumulateCountMessageInput1TabPage, new Label(), "Accumulated hours and counts are sent at the interval below.", 6, 60, 500, 16);
            this.accumulateInput2CheckBox = place(accumulateCountMessageInput2TabPage, new CheckBox(), "Accumulate", 6, 4, 100, 20);
            this.countInput2CheckBox = place(accumulateCountMessageInput2TabPage, new CheckBox(), "Count", 6, 30, 100, 20);
            this.accumulateCountInput2SendPanel = place(accumulateCountMessageInput2TabPage, new Panel(), null, 110, 0, 225, 56);
            this.input2AccumulateHoursLabel = place(accumulateCountInput2SendPanel, new Label(), "Send every", 0, 6, 75, 16);
            this.input2AccumHoursNUD = nud(accumulateCountInput2SendPanel, 80, 3, 10922);
            this.accumHoursInput2Label = place(accumulateCountInput2SendPanel, new Label(), "hours", 135, 6, 80, 16);
            this.input2CountEventsLabel = place(accumulateCountInput2SendPanel, new Label(), "Send every", 0, 32, 75, 16);
            this.input2CountEventsNUD = nud(accumulateCountInput2SendPanel, 80, 29, 255);
            this.countEventsInput2Label = place(accumulateCountInput2SendPanel, new Label(), "events", 135, 32, 80, 16);
            this.accumulateCountMessageInput2Panel = place(accumulateCountMessageInput2TabPage, new Panel(), null, 340, 0, 246, 56);
            this.label2 = place(accumulateCountMessageInput2Panel, new Label(), "Send message\nwhen circuit is:", 0, 2, 110, 30);
            this.accumulateCountInput2OpenedRadioButton = place(accumulateCountMessageInput2Panel, new RadioButton(), "Opened", 112, 4, 65, 20);
            this.accumulateCountInput2ClosedRadioButton = place(accumulateCountMessageInput2Panel, new RadioButton(), "Closed", 180, 4, 65, 20);
            this.sendAccumCountInput2Label = place(accumulateCountMessageInput2TabPage, new Label(), "Accumulated hours and counts are sent at the interval below.", 6, 60, 500, 16);
            this.accumulateCountVibrationCheckBox = place(accumulateCountMessageVibTabPage, new CheckBox(), "Accumulate", 6, 4, 100, 20);
            this.accumulateCountVibrationSendPanel = place(accumulateCountMessageVibTabPage, new Panel(), null, 110, 0, 225, 28);
            this.accumCountVibrationLabel = place(accumulateCountVibrationSendPanel, new Label(), "Send every", 0, 6, 75, 16);
            this.vibrationAccumHoursNUD = nud(accumulateCountVibrationSendPanel, 80, 3, 10922);
            this.accumHoursVibrationLabel = place(accumulateCountVibrationSendPanel, new Label(), "hours", 135, 6, 80, 16);
            this.accumulateHoursRadioButtonPanel = place(accumulateCountMessageVibTabPage, new Panel(), null, 340, 0, 246, 56);
            this.accumulateCountVibSOVRadioButton = place(accumulateHoursRadioButtonPanel, new RadioButton(), "Vibration", 0, 4, 110, 20);
            this.accumulateCountVibSOLVRadioButton = place(accumulateHoursRadioButtonPanel, new RadioButton(), "No vibration", 0, 30, 110, 20);
            this.sendAccumCountVibrationLabel = place(accumulateCountMessageVibTabPage, new Label(), "Accumulated hours are sent at the interval below.", 6, 60, 500, 16);

            this.accumulateCountMessageIntervalPanel = place(accumulateCountMessageGroupBox, new Panel(), null, 8, 130, 594, 66);
            this.accumCountMessageIntervalCheckBox = place(accumulateCountMessageIntervalPanel, new CheckBox(), "Accumulate / Count Message Interval", 0, 0, 290, 20);
            this.accumIntervalLabel = place(accumulateCountMessageIntervalPanel, new Label(), "Message Interval for both Inputs:", 0, 23, 290, 16);
            this.TimeOfDay_CB = place(accumulateCountMessageIntervalPanel, new CheckBox(), "Accumulate at Time(s) of Day", 0, 42, 290, 20);
            this.accumCountMessageIntervalPanel = place(accumulateCountMessageIntervalPanel, new Panel(), null, 296, 8, 296, 26);
            dhm(accumCountMessageIntervalPanel, 0, 2, out accumulateCountDaysNUD, out accumulateCountHoursNUD, out accumulateCountMinsNUD,
                out accumCountIntervalDaysLabel, out accumCountIntervalHoursLabel, out accumCountIntervalMinsLabel);
            this.AccumulateTimesOfDay_Label = place(accumulateCountMessageIntervalPanel, new Label(), "Sent at the Accumulate Time(s) of Day", 304, 15, 288, 16);
            this.AccumulateTimesOfDay_Label.Visible = false;

            // Options
            this.OptionsGroupBox = place(optionsTabPage, new GroupBox(), "Options", 8, 8, 610, 112);
            this.statisticsIntervalLabel = place(OptionsGroupBox, new Label(), "Statistics message interval:", 10, 25, 190, 16);
            this.statisticsIntervalCheckBox = place(OptionsGroupBox, new CheckBox(), "On", 205, 22, 45, 22);
            this.statisticsIntervalPanel = place(OptionsGroupBox, new Panel(), null, 255, 20, 270, 26);
            dhm(statisticsIntervalPanel, 0, 2, out statisticsIntervalDaysNUD, out statisticsIntervalHoursNUD, out statisticsIntervalMinsNUD,
                out statisticsIntervalDaysLAbel, out statisticsIntervalHoursLAbel, out statisticsIntervalMinsLAbel);
            this.replaceBatteryIntervalLabel = place(OptionsGroupBox, new Label(), "Replace battery interval:", 10, 55, 190, 16);
            this.replaceBatteryIntervalCheckBox = place(OptionsGroupBox, new CheckBox(), "On", 205, 52, 45, 22);
            this.replaceBatteryIntervalPanel = place(OptionsGroupBox, new Panel(), null, 255, 50, 270, 26);
            dhm(replaceBatteryIntervalPanel, 0, 2, out replaceBatteryIntervalDaysNUD, out replaceBatteryIntervalHoursNUD, out replaceBatteryIntervalMinsNUD,
                out replaceBattIntervalDaysLAbel, out replaceBattIntervalHoursLAbel, out replaceBattIntervalMinsLAbel);
            this.unitTurnedOnMessageLabel = place(OptionsGroupBox, new Label(), "A message is sent each time the unit is turned on.", 10, 85, 500, 16);
            this.groupBox2 = place(optionsTabPage, new GroupBox(), "Motion Reporting", 8, 126, 300, 56);
            this.label9 = place(groupBox2, new Label(), "Hysteresis:", 10, 25, 90, 16);
            this.hysteresisValue = nud(groupBox2, 105, 22, 63);
            this.groupBox4 = place(optionsTabPage, new GroupBox(), "Power (SmartOne Solar)", 318, 126, 300, 56);
            this.powerOnOffCheckbox = place(groupBox4, new CheckBox(), "Power on/off by input", 10, 22, 250, 22);
            this.groupBox1 = place(optionsTabPage, new GroupBox(), "Connectivity (SmartOne Solar)", 8, 188, 300, 80);
            this.checkBoxBeaconingEnabled = place(groupBox1, new CheckBox(), "Beaconing", 10, 22, 200, 22);
            this.labelAirfinder = place(groupBox1, new Label(), "AirFinder:", 10, 52, 80, 16);
            this.checkboxAirFinder = place(groupBox1, new CheckBox(), "Enabled", 95, 49, 100, 22);
            this.labelAirfinder.Visible = false;
            this.checkboxAirFinder.Visible = false;
            this.groupBox3 = place(optionsTabPage, new GroupBox(), "Continuous GPS (SmartOne C)", 318, 188, 300, 80);
            this.labelContinousGps = place(groupBox3, new Label(), "Continuous GPS mode:", 10, 25, 140, 16);
            this.checkBoxContinousGPSMode = place(groupBox3, new CheckBox(), "Enabled", 155, 22, 100, 22);
            this.groupBox3.Visible = false;
            this.labelContinousGps.Visible = false;
            this.checkBoxContinousGPSMode.Visible = false;
            this.label10 = place(optionsTabPage, new Label(), "Wetted inputs, pin power, beaconing, AirFinder and speed and heading need SmartOne Solar units.", 8, 278, 610, 16);
            this.label11 = place(optionsTabPage, new Label(), "Continuous GPS needs SmartOne C units with firmware 1814 or later.", 8, 298, 610, 16);
            this.label8 = place(optionsTabPage, new Label(), "Options that need a password are unlocked under Tools.", 8, 318, 610, 16);

            // Units found and what to do with them
            this.geminiPanel = place(this, new Panel(), null, 660, 72, 330, 594);
            this.panel1 = place(geminiPanel, new Panel(), null, 0, 0, 330, 30);
            this.connectByLabel = place(panel1, new Label(), "Connect by:", 0, 7, 80, 16);
            this.serialPortRadioButton = place(panel1, new RadioButton(), "Serial Cable", 85, 4, 110, 22);
            this.bluetoothRadioButton = place(panel1, new RadioButton(), "Bluetooth", 200, 4, 110, 22);
            this.refreshESNButton = place(geminiPanel, new Button(), "List ESN(s)", 0, 36, 160, 28);
            this.abortSearchButton = place(geminiPanel, new Button(), "Abort Search", 0, 36, 160, 28);
            this.abortSearchButton.Visible = false;
            this.dfuButton = place(geminiPanel, new Button(), "Firmware Update", 170, 36, 160, 28);
            this.label6 = place(geminiPanel, new Label(), "SmartOnes found:", 0, 72, 330, 16);
            this.firmwareESNListView = place(geminiPanel, new ListView(), null, 0, 90, 330, 330);
            this.firmwareESNListView.View = View.Details;
            this.firmwareESNListView.FullRowSelect = true;
            this.firmwareESNListView.HideSelection = false;
            this.ESNColumnHeader = new ColumnHeader { Text = "ESN - (0)", Width = 90 };
            this.TIFWVersionColumnHeader = new ColumnHeader { Text = "FW Version", Width = 95 };
            this.COMSColumnHeader = new ColumnHeader { Text = "COM Port", Width = 70 };
            this.deviceStatus = new ColumnHeader { Text = "Status", Width = 70 };
            this.firmwareESNListView.Columns.AddRange(new ColumnHeader[] { ESNColumnHeader, TIFWVersionColumnHeader, COMSColumnHeader, deviceStatus });
            this.progressBar1 = place(geminiPanel, new ProgressBar(), null, 0, 428, 330, 18);
            // The ESN searches fill it to 10000 when they finish.
            this.progressBar1.Maximum = 10000;
            this.programButton = place(geminiPanel, new Button(), "Program", 0, 456, 330, 40);
            this.programButton.Enabled = false;
            this.viewConfigSummaryButton = place(geminiPanel, new Button(), "View Configuration Summary", 0, 504, 330, 28);

            // Menus
            this.TalteviaMenuStrip = new MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem("File");
            this.newDefaultConfigurationToolStripMenuItem = new ToolStripMenuItem("New Default Configuration");
            this.loadConfigurationToolStripMenuItem = new ToolStripMenuItem("Open Configuration...");
            this.saveConfigurationToolStripMenuItem = new ToolStripMenuItem("Save Configuration...");
            this.readConfigurationFromDeviceToolStripMenuItem = new ToolStripMenuItem("Read Configuration from Device");
            this.openProgrammingHistoryToolStripMenuItem = new ToolStripMenuItem("Open Programming History");
            this.exitToolStripMenuItem = new ToolStripMenuItem("Exit");
            this.toolsToolStripMenuItem = new ToolStripMenuItem("Tools");
            this.deviceTestingToolStripMenuItem = new ToolStripMenuItem("Device Testing");
            this.loadStatisticalInformationToolStripMenuItem = new ToolStripMenuItem("Load Statistical Information");
            this.testVibrationSensorSensitivityToolStripMenuItem = new ToolStripMenuItem("Test Vibration Sensor Sensitivity");
            this.test2ToolStripMenuItem = new ToolStripMenuItem("Test2");
            this.airFinderConfigurationToolStripMenuItem = new ToolStripMenuItem("AirFinder Configuration...");
            this.continousGPSMode = new ToolStripMenuItem("Continuous GPS Mode...");
            this.helpToolStripMenuItem = new ToolStripMenuItem("Help");
            this.aboutTalteviaToolStripMenuItem = new ToolStripMenuItem("About");
            this.fAQToolStripMenuItem = new ToolStripMenuItem("FAQ");
            this.mixedProductsWelcomeToolStripMenuItem = new ToolStripMenuItem("Mixed Products Welcome");
            this.productSpecificationToolStripMenuItem = new ToolStripMenuItem("Product Specification");
            this.smartOneBToolStripMenuItem1 = new ToolStripMenuItem("SmartOne B");
            this.smartOneCToolStripMenuItem1 = new ToolStripMenuItem("SmartOne C");
            this.smartOneSolarToolStripMenuItem1 = new ToolStripMenuItem("SmartOne Solar");
            this.smartOneBToolStripMenuItem = new ToolStripMenuItem("SmartOne B Website");
            this.smartOneCToolStripMenuItem = new ToolStripMenuItem("SmartOne C Website");
            this.smartOneSolarToolStripMenuItem = new ToolStripMenuItem("SmartOne Solar Website");
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { newDefaultConfigurationToolStripMenuItem, loadConfigurationToolStripMenuItem,
                saveConfigurationToolStripMenuItem, readConfigurationFromDeviceToolStripMenuItem, openProgrammingHistoryToolStripMenuItem, exitToolStripMenuItem });
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { deviceTestingToolStripMenuItem, loadStatisticalInformationToolStripMenuItem,
                testVibrationSensorSensitivityToolStripMenuItem, test2ToolStripMenuItem, airFinderConfigurationToolStripMenuItem, continousGPSMode });
            this.productSpecificationToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { smartOneBToolStripMenuItem1, smartOneCToolStripMenuItem1, smartOneSolarToolStripMenuItem1 });
            this.helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { aboutTalteviaToolStripMenuItem, fAQToolStripMenuItem, mixedProductsWelcomeToolStripMenuItem,
                productSpecificationToolStripMenuItem, smartOneBToolStripMenuItem, smartOneCToolStripMenuItem, smartOneSolarToolStripMenuItem });
            this.TalteviaMenuStrip.Items.AddRange(new ToolStripItem[] { fileToolStripMenuItem, toolsToolStripMenuItem, helpToolStripMenuItem });
            // The device menus wait for a listed unit, and Test2 is for the engineering build only.
            this.readConfigurationFromDeviceToolStripMenuItem.Enabled = false;
            this.deviceTestingToolStripMenuItem.Enabled = false;
            this.loadStatisticalInformationToolStripMenuItem.Enabled = false;
            this.testVibrationSensorSensitivityToolStripMenuItem.Enabled = false;
            this.test2ToolStripMenuItem.Enabled = false;
            this.test2ToolStripMenuItem.Visible = false;
            this.Controls.Add(TalteviaMenuStrip);

            this.TalteviaTimer = new Timer(this.components);
            this.TalteviaTimer.Interval = 10000;
            this.toolTipTimer = new Timer(this.components);
            this.toolTipTimer.Interval = 1000;
            this.geminiLoadFileDialog = new OpenFileDialog();
            this.geminiLoadFileDialog.Filter = "SmartOne configuration (*.gcfg4)|*.gcfg4";
            this.geminiSaveFileDialog = new SaveFileDialog();
            this.geminiSaveFileDialog.Filter = "SmartOne configuration (*.gcfg4)|*.gcfg4";
            this.geminiSaveFileDialog.DefaultExt = "gcfg4";

            // Starting values: tracking without motion, a location interval, and the defaults the
            // reset methods would give.
            this.trackingModeRadioButton.Checked = true;
            this.woMotionReportingRadioButton.Checked = true;
            this.intervalMessageRadioButton.Checked = true;
            this.locationRadioButton.Checked = true;
            this.serialPortRadioButton.Checked = true;
            this.inMotionMessageCheckBox.Checked = true;
            this.input1BothRadioButton.Checked = true;
            this.input2BothRadioButton.Checked = true;
            this.vibBothRadioButton.Checked = true;
            this.input1IntervalClosedRadioButton.Checked = true;
            this.input2IntervalClosedRadioButton.Checked = true;
            this.vibIntervalSOVRadioButton.Checked = true;
            this.accumulateCountInput1ClosedRadioButton.Checked = true;
            this.accumulateCountInput2ClosedRadioButton.Checked = true;
            this.accumulateCountVibSOVRadioButton.Checked = true;
            this.input1Panel.Enabled = false;
            this.input2Panel.Enabled = false;
            this.vibPanel.Enabled = false;
            this.input1SendMessagePanel.Enabled = false;
            this.input2SendMessagePanel.Enabled = false;
            this.vibSendMessagePanel.Enabled = false;
            this.InputIntervalWhilePanel.Enabled = false;
            this.accumulateCountInput1SendPanel.Enabled = false;
            this.accumulateCountInput2SendPanel.Enabled = false;
            this.accumulateCountVibrationSendPanel.Enabled = false;
            this.accumulateCountMessageInput1Panel.Enabled = false;
            this.accumulateCountMessageInput2Panel.Enabled = false;
            this.accumulateHoursRadioButtonPanel.Enabled = false;
            this.accumulateCountMessageIntervalPanel.Enabled = false;
            this.accumCountMessageIntervalPanel.Enabled = false;
            this.TimeOfDay_CB.Enabled = false;
            this.relocationAtRestMessageCheckBox.Checked = true;
            this.insideCOLIntervalEnabledCheckBox.Checked = true;
            this.outsideCOLAtRestIntervalCheckBox.Checked = true;
            this.relocationRecenteringMessagePanel.Visible = false;
            this.statisticsIntervalCheckBox.Checked = true;
            this.replaceBatteryIntervalCheckBox.Checked = true;
            this.insideSquareDistanceNUD.Maximum = 65535;
            this.insideSquareDistanceNUD.Minimum = 200;
            this.hoursNUD.Value = 12;
            this.inMotionIntervalMinsNUD.Value = 10;
            this.inputIntervalMinsNUD.Value = 10;
            this.accumulateCountDaysNUD.Value = 7;
            this.COLDeterminationIntervalHoursNUD.Value = 1;
            this.intervalInsideCOLDaysNUD.Value = 1;
            this.intervalOutsideCOLAtRestHoursNUD.Value = 1;
            this.intervalOutsideCOLInMotionMinsNUD.Value = 30;
            this.statisticsIntervalDaysNUD.Value = 30;
            this.replaceBatteryIntervalDaysNUD.Value = 1;
            this.hysteresisValue.Value = 5;

            // The window
            this.AllowDrop = true;
            this.BackgroundImage = global::SMARTONEB.Properties.Resources.smartoneBG_AMWOM;
            this.ClientSize = new Size(1000, 676);
            this.FormBorderStyle = FormBorderStyle.None;
            this.MainMenuStrip = this.TalteviaMenuStrip;
            this.Name = "geminiConfigToolForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "SmartOne Configuration Tool";

            // Events: the window
            this.Load += geminiConfigToolForm_Load;
            this.DragEnter += geminiConfigToolForm_DragEnter;
            this.DragDrop += geminiConfigToolForm_DragDrop;
            this.MouseDown += Form_MouseDown;
            this.MouseUp += Form_MouseUp;
            this.MouseMove += Form_MouseMove;
            this.MouseDoubleClick += Form_MouseDoubleClick;
            this.redXButton.Click += redXButton_Click;
            this.minimizeButton.Click += minimizeButton_Click;
            this.questionMarkButton.Click += questionMarkButton_Click;
            foreach (Button button in new Button[] { minimizeButton, programButton, questionMarkButton, redXButton })
            {
                button.MouseEnter += Button_MouseEnter;
            }
            foreach (Button button in new Button[] { questionMarkButton, programButton, refreshESNButton, viewConfigSummaryButton })
            {
                button.MouseHover += Button_MouseHover;
            }
            foreach (Button button in new Button[] { minimizeButton, programButton, questionMarkButton, redXButton, refreshESNButton, viewConfigSummaryButton })
            {
                button.MouseLeave += Button_MouseLeave;
            }
            this.TalteviaTimer.Tick += TalteviaTimer_Tick;
            this.toolTipTimer.Tick += toolTipTimer_Tick;
            this.geminiPanel.Paint += geminiPanel_Paint;

            // Events: menus
            this.fileToolStripMenuItem.Click += fileToolStripMenuItem_Click;
            this.newDefaultConfigurationToolStripMenuItem.Click += newDefaultConfigurationToolStripMenuItem_Click;
            this.loadConfigurationToolStripMenuItem.Click += loadConfigurationToolStripMenuItem_Click;
            this.saveConfigurationToolStripMenuItem.Click += saveConfigurationToolStripMenuItem_Click;
            this.readConfigurationFromDeviceToolStripMenuItem.Click += readConfigurationFromDeviceToolStripMenuItem_Click;
            this.openProgrammingHistoryToolStripMenuItem.Click += openProgrammingHistoryToolStripMenuItem_Click;
            this.exitToolStripMenuItem.Click += exitToolStripMenuItem_Click;
            this.deviceTestingToolStripMenuItem.Click += deviceTestingToolStripMenuItem_Click;
            this.loadStatisticalInformationToolStripMenuItem.Click += loadStatisticalInformationToolStripMenuItem_Click;
            this.testVibrationSensorSensitivityToolStripMenuItem.Click += testVibrationSensorSensitivityToolStripMenuItem_Click;
            this.test2ToolStripMenuItem.Click += test2ToolStripMenuItem_Click;
            this.airFinderConfigurationToolStripMenuItem.Click += airFinderConfigurationToolStripMenuItem_Click;
            this.continousGPSMode.Click += continousGPSMode_click;
            this.aboutTalteviaToolStripMenuItem.Click += aboutTalteviaToolStripMenuItem_Click;
            this.fAQToolStripMenuItem.Click += helpContentsToolStripMenuItem_Click;
            this.mixedProductsWelcomeToolStripMenuItem.Click += welcome_Click;
            this.smartOneBToolStripMenuItem1.Click += sMARTONEWebsiteToolStripMenuItem_Click;
            this.smartOneCToolStripMenuItem1.Click += productSpecificationToolStripMenuItem_Click;
            this.smartOneSolarToolStripMenuItem1.Click += productSpecificationSolarToolStripMenuItem_Click;
            this.smartOneBToolStripMenuItem.Click += sMARTONEWebsiteToolStripMenuItem_Click;
            this.smartOneCToolStripMenuItem.Click += sMARTONECWebsiteToolStripMenuItem_Click;
            this.smartOneSolarToolStripMenuItem.Click += sMARTONESolarWebsiteToolStripMenuItem_Click;

            // Events: units found
            this.serialPortRadioButton.Click += connectBySerialButton_Click;
            this.bluetoothRadioButton.Click += connectByBluetoothButton_Click;
            this.refreshESNButton.Click += refreshESNButton_Click;
            this.abortSearchButton.Click += abortSearchButton_Click;
            this.dfuButton.Click += dfuButton_Click;
            this.label6.Click += label6_Click;
            this.firmwareESNListView.SelectedIndexChanged += firmwareESNListView_SelectedIndexChanged;
            this.programButton.Click += programButton_Click;
            this.viewConfigSummaryButton.Click += viewConfigSummaryButton_Click;
            this.backButton.Click += backButton_Click;
            this.nextButton.Click += nextButton_Click;
            this.MineControl1.SelectedIndexChanged += mineControl1_SelectedIndexChanged;

            // Events: mode of operation and motion
            this.trackingModeRadioButton.Click += trackingModeRadioButton_Click;
            this.wMotionReportingRadioButton.Click += wMotionReportingRadioButton_Click;
            this.wMotionReportingRadioButton.CheckedChanged += wMotionReportingRadioButton_CheckedChanged;
            this.woMotionReportingRadioButton.Click += woMotionReportingRadioButton_Click;
            this.woMotionReportingRadioButton.CheckedChanged += woMotionReportingRadioButton_CheckedChanged;
            this.changeOfLocationModeRadioButton.Click += changeOfLocationModeRadioButton_Click;
            this.changeOfLocationModeRadioButton.CheckedChanged += changeOfLocationModeRadioButton_CheckedChanged;
            this.relocationModeRadioButton.Click += relocationModeRadioButton_Click;
            this.relocationModeRadioButton.CheckedChanged += relocationModeRadioButton_CheckedChanged;
            this.speedAndHeadingCheckbox.Click += speedAndHeadingCheckbox_Click;
            this.speedAndHeadingCheckbox.CheckedChanged += speedAndHeadingCheckbox_CheckedChanged;
            this.label4.Click += Label4_Click;
            this.inMotionMessageCheckBox.CheckedChanged += inMotionMessageCheckBox_CheckedChanged;
            onValueChanged(inMotionInterval_NUD, inMotionIntervalDaysNUD, inMotionIntervalHoursNUD, inMotionIntervalMinsNUD);
            this.vibrationSettingsButton.Click += vibrationFormButton_Click;
            this.motDetectionSettingsButton.Click += accelerometerFormButton_Click;

            // Events: location messages
            this.intervalMessageRadioButton.CheckedChanged += intervalMessageRadioButton_CheckedChanged;
            this.timesOfDayMessageRadioButton.CheckedChanged += timesOfDayMessageRadioButton_CheckedChanged;
            onValueChanged(normalInterval_NUD, daysNUD, hoursNUD, minsNUD);
            this.addButton.Click += addButton_Click;
            this.removeButton.Click += removeButton_Click;
            this.clearButton.Click += clearButton_Click;

            // Events: inside square
            this.COL_RelAreaGroupBox.Enter += COL_RelAreaGroupBox_Enter;
            this.insideSquareDistanceComboBox.SelectedIndexChanged += insideSquareMetersFeetComboBox_SelectedIndexChanged;
            this.insideSquareDistanceNUD.Click += insideSquareMetersFeetNUD_Click;
            this.insideSquareDistanceNUD.ValueChanged += insideSquareMetersFeetNUD_ValueChanged;
            this.insideCOLCheckRateLabel.Click += InsideCOLCheckRateLabel_Click;
            this.SOVSecsLabel.Click += SOVSecsLabel_Click;
            onValueChanged(COLDeterminationInterval_NUD, COLDeterminationIntervalDaysNUD, COLDeterminationIntervalHoursNUD, COLDeterminationIntervalMinsNUD);
            this.insideCOLIntervalEnabledCheckBox.CheckedChanged += insideCOLIntervalEnabledCheckBox_CheckedChanged;
            onValueChanged(intervalInsideCOL_NUD, intervalInsideCOLDaysNUD, intervalInsideCOLHoursNUD, intervalInsideCOLMinsNUD);
            this.outsideCOLAtRestIntervalCheckBox.CheckedChanged += outsideCOLAtRestIntervalCheckBox_CheckedChanged;
            onValueChanged(intervalOutsideCOLAtRest_NUD, intervalOutsideCOLAtRestDaysNUD, intervalOutsideCOLAtRestHoursNUD, intervalOutsideCOLAtRestMinsNUD);
            onValueChanged(intervalOutsideCOLInMotion_NUD, intervalOutsideCOLInMotionDaysNUD, intervalOutsideCOLInMotionHoursNUD, intervalOutsideCOLInMotionMinsNUD);
            this.inMotionOutsideDaysLAbel.Click += InMotionOutsideDaysLAbel_Click;

            // Events: inputs
            this.InputContactGroup.Enter += InputContactGroup_Enter;
            this.tabControlContact.SelectedIndexChanged += tabControlContactTabControl_SelectedIndexChanged;
            this.wettedContactRadioButtonInput1.CheckedChanged += wettedContactRadioButtonInput1_CheckedChanged;
            this.dryContactRadioButtonInput1.CheckedChanged += dryContactRadioButtonInput1_CheckedChanged;
            this.wettedContactRadioButtonInput2.CheckedChanged += wettedContactRadioButtonInput2_CheckedChanged;
            this.dryContactRadioBoxInput2.CheckedChanged += dryContactRadioBoxInput2_CheckedChanged;
            this.inputStateMessageGroupBox.Enter += inputStateMessageGroupBox_Enter;
            this.inputStateMessageTabControl.SelectedIndexChanged += inputStateMessageTabControl_SelectedIndexChanged;
            this.input1ChangeState_EnabledCheckBox.CheckedChanged += input1ChangeState_EnabledCheckBox_CheckedChanged;
            this.input1OpensRadioButton.Click += input1OpensClosesRadioButton_Click;
            this.input1ClosesRadioButton.Click += input1OpensClosesRadioButton_Click;
            this.input1BothRadioButton.Click += input1BothRadioButton_Click;
            this.input2ChangeState_EnabledCheckBox.CheckedChanged += input2ChangeState_EnabledCheckBox_CheckedChanged;
            this.input2OpensRadioButton.Click += input2OpensClosesRadioButton_Click;
            this.input2ClosesRadioButton.Click += input2OpensClosesRadioButton_Click;
            this.input2BothRadioButton.Click += input2BothRadioButton_Click;
            this.vibChangeState_EnabledCheckBox.CheckedChanged += vibChangeState_EnabledCheckBox_CheckedChanged;
            this.vibEntersRadioButton.Click += vibEntersExitsRadioButton_Click;
            this.vibExitsRadioButton.Click += vibEntersExitsRadioButton_Click;
            this.vibBothRadioButton.Click += vibBothRadioButton_Click;
            foreach (ComboBox gps in new ComboBox[] { input1SendMessage_ComboBox, input2SendMessage_ComboBox, vibSendMessage_ComboBox })
            {
                gps.SelectedIndexChanged += inputSendMessage_ComboBox_SelectedIndexChanged;
            }
            this.inputMessageIntervalTabControl.SelectedIndexChanged += inputMessageIntervalTabControl_SelectedIndexChanged;
            this.input1Interval_EnabledCheckBox.CheckedChanged += input1SendMessage_EnabledCheckBox_CheckedChanged;
            this.input2Interval_EnabledCheckBox.CheckedChanged += input2SendMessage_EnabledCheckBox_CheckedChanged;
            this.vibInterval_EnabledCheckBox.CheckedChanged += vibSendMessage_EnabledCheckBox_CheckedChanged;
            onValueChanged(inputInterval_NUD, inputIntervalDaysNUD, inputIntervalHoursNUD, inputIntervalMinsNUD);
            this.accumulateCountMessageTabControl.SelectedIndexChanged += accumulateCountMessageInputTabControl_SelectedIndexChanged;
            this.accumulateInput1CheckBox.CheckedChanged += accumulateCountMessageInput1CheckBox_CheckedChanged;
            this.countInput1CheckBox.CheckedChanged += accumulateCountMessageInput1CheckBox_CheckedChanged;
            this.accumulateInput2CheckBox.CheckedChanged += accumulateCountMessageInput2CheckBox_CheckedChanged;
            this.countInput2CheckBox.CheckedChanged += accumulateCountMessageInput2CheckBox_CheckedChanged;
            this.accumulateCountVibrationCheckBox.CheckedChanged += accumulateCountMessageVibrationCheckBox_CheckedChanged;
            this.accumCountMessageIntervalCheckBox.CheckedChanged += accumCountMessageIntervalCheckBox_CheckedChanged;
            onValueChanged(accumulateCount_NUD, accumulateCountDaysNUD, accumulateCountHoursNUD, accumulateCountMinsNUD);
            this.TimeOfDay_CB.CheckedChanged += TimeOfDay_CB_CheckedChanged;

            // Events: options
            this.OptionsGroupBox.Enter += OptionsGroupBox_Enter;
            this.statisticsIntervalCheckBox.CheckedChanged += statisticsIntervalCheckBox_CheckedChanged;
            onValueChanged(statisticsInterval_NUD, statisticsIntervalDaysNUD, statisticsIntervalHoursNUD, statisticsIntervalMinsNUD);
            this.replaceBatteryIntervalCheckBox.CheckedChanged += replaceBatteryMessageIntervalCheckBox_CheckedChanged;
            onValueChanged(replaceBatteryInterval_NUD, replaceBatteryIntervalDaysNUD, replaceBatteryIntervalHoursNUD, replaceBatteryIntervalMinsNUD);
            this.label9.Click += label9_Click;
            this.hysteresisValue.ValueChanged += hysteresisValue_ValueChanged;
            this.powerOnOffCheckbox.CheckedChanged += powerOnOffCheckbox_CheckedChanged;
            this.groupBox1.Enter += groupBox1_Enter;
            this.checkBoxBeaconingEnabled.CheckedChanged += checkBoxBeaconingEnabled_CheckedChanged;
            this.checkboxAirFinder.CheckedChanged += checkboxAirFinder_CheckedChanged;
            this.labelAirfinder.Click += LabelAirfinder_Click;
            this.labelAirfinder.Click += LabelAirfinder_Click_1;
            this.checkBoxContinousGPSMode.CheckedChanged += checkBoxContinousGPSMode_CheckedChanged;
            this.labelContinousGps.Click += LabelContinousGps_Click;
            this.label8.Click += label8_Click;
            this.label8.Click += label8_Click_1;
            this.label10.Click += label10_Click;
            this.label11.Click += label11_Click;

            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
