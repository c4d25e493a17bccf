/*
 * Part of a Windows Forms window that edits device configuration. It holds the working values, the
 * configuration parameter objects and the controls, and at construction it prepares the
 * C:/Taltevia/Files folder with its history and error files. The constructor runs
 * InitializeComponent, sets up the sCOMSError arrays, creates any missing folder or file, and then
 * demands full file access, so a failed demand ends construction. displayMessage shows a box and
 * keeps no reference to it. displayMessageToHide returns its box so the caller can later pass it
 * to hideMessageBox. Both helpers move to the form's thread through Invoke when the InvokeRequired
 * check on newMessageMessBox is true.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

using System.Management;
using System.ServiceProcess;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Threading;
using System.Security.Permissions;

using Bluetooth;



namespace SMARTONEB
{
    public partial class geminiConfigToolForm : Form
    {
        private bool isListeningBluetoothEvent = false;
        /// <summary>
        /// Marked volatile so that a write made on one thread is seen by reads on another thread
        /// without a lock. The plain bool flags around it have no such guarantee.
        /// </summary>
        private volatile bool _shouldStop;
        private bool UpdateFromDevice = false;
        private bool loading = false;
        private bool ProgOnceAlready = false;
        private bool gps_error_shown_once = false;
        private bool resetInputPageCall = false;

        /// <summary>
        /// Firmware and hardware version parts are all zero until assigned. Each is a single byte,
        /// so each part ranges from 0 to 255.
        /// </summary>
        private byte ARM_FW_Ver_Major;
        private byte ARM_FW_Ver_Minor;
        private byte ARM_FM_Ver_Patch;
        private byte ARM_FM_Ver_Release;
        private byte TI_FW_Ver_Major;
        private byte TI_FW_Ver_Minor;
        private byte TI_FW_Ver_RC;
        private byte HW_Version;
        /// <summary>
        /// These are byte fields, so any count or delay held here is capped at 255. esnRetry starts
        /// at 2, toolTimerDelaySecs starts at 4, and toolTimerCounter starts at 0.
        /// </summary>
        private byte esnRetry = 2;
        private byte toolTimerDelaySecs = 4;

        /// <summary>
        /// These are four spellings of about the same default distance, agreeing only to within a
        /// few meters: 200 m is 0.2 km, 220 yd is about 201 m, and 0.126 mi is about 203 m.
        /// </summary>
        private double insideCOLSquareMeters = 200.0;
        private double insideCOLSquareKilometers = 0.2;
        private double insideCOLSquareYards = 220.0;
        private double insideCOLSquareMiles = 0.126;
        private double ADC_Response = 0;
        private byte ADC_Response_High = 0;
        private byte ADC_Response_Low = 0;
        private byte toolTimerCounter;


        private int counter = 0;
        /// <summary>
        /// Index into timeIntervalArray, which has 12 slots, so valid values run from 0 through 11.
        /// </summary>
        private int timeIntervalArrayIndex = 0;

        /// <summary>
        /// Unsigned 32-bit, so it holds 0 to 4294967295; it is 0 until assigned.
        /// </summary>
        private uint myESNVariable;


        private bool IsOldParameter = false;
        private bool IsOldParameter1 = false;

        /// <summary>
        /// Each time part is two-character, zero-padded text starting at "00", and previousUnits
        /// starts as "meters".
        /// </summary>
        private string days = "00";
        private string hours = "00";
        private string minutes = "00";
        private string GMThours = "00";
        private string GMTmins = "00";
        private string previousUnits = "meters";

        /// <summary>
        /// Starting selections for mode, input types, speed and heading, power, and both
        /// connectivity operations, in effect before any configuration is loaded or read.
        /// </summary>
        private Mode_Of_Operation modeOfOperation = Mode_Of_Operation.Tracking;
        private Input1Type input1Type = Input1Type.Mix;
        private Input2Type input2Type = Input2Type.Mix;
        private Speed_And_Heading speedAndHeadingStatus = Speed_And_Heading.WithoutSpeedAndHeading;
        private Power_On_Off powerOnOffCurrentOperation = Power_On_Off.PowerOff;
        private ConnectivityType currentConnectivityOperationOnAirfinder = ConnectivityType.None;
        private ConnectivityType currentConnectivityOperationOnBeaconing = ConnectivityType.None;

        /// <summary>
        /// Declared const, so its value is compiled into each place that reads it. It has the same
        /// byte type as HW_Version, so the two compare without conversion.
        /// </summary>
        private const byte SMART_ONE_SOLAR_HARDWARE_VERSION = 4;

        /// <summary>
        /// Obtained through getInstance instead of being constructed here, as logWrite is further
        /// down, so the form works with whatever instance those classes hand out.
        /// </summary>
        global::Bluetooth.BluetoothCommand bluetoothCommand = global::Bluetooth.BluetoothCommand.getInstance();
        myMessageBox toolMessageBox = new myMessageBox("This is the Toop Tip Window", "", false);

        private Thread bluetoothScanThread;

        /// <summary>
        /// Built on whichever thread constructs the form. displayMessage and displayMessageToHide
        /// read its InvokeRequired to decide whether to switch threads before showing a box.
        /// </summary>
        private myMessageBox newMessageMessBox = new myMessageBox("***", "*", true);

        private myMessageBox myWhiteMessageBox = new myMessageBox("hello there; how are you?", "hello there", true);

        private myMessageBox msgBox;

        public bool readyToShowError = true;

        public bool _areAnySmartOneB = false;
        public bool _areAnySmartOneC = false;

        public bool readingConfigFromDevice = false;

        /// <summary>
        /// Motion defaults are kept as text: "12" and "4".
        /// </summary>
        public string myGemFormVibSensorMotion = "12";
        public string myGemFormS1CMotion = "4";
        /// <summary>
        /// The one-axis default 2.8 is also kept split into its whole part 2 and its tenths digit
        /// 8, so 2 + 8/10 gives back 2.8.
        /// </summary>
        public decimal myGemFormOneAxis = 2.8M;
        public decimal myGemFormOneAxisInt = 2;
        public decimal myGemFormOneAxisDec = 8;

        /// <summary>
        /// The two-axes default 2 splits into whole part 2 and a tenths field left at the decimal
        /// default of 0, so 2 + 0/10 is 2.
        /// </summary>
        public decimal myGemFormTwoAxes = 2;
        public decimal myGemFormTwoAxesInt = 2;
        public decimal myGemFormTwoAxesDec;

        public bool errorFlaggedInMotLessThanUndState = false;
        public bool errorFlaggedInMotGrtThanAtRest = false;

        public bool engrVersion = false;


        /// <summary>
        /// Last interval values in minutes, all 0 until something records them.
        /// </summary>
        decimal last_COL_At_Rest_time_in_minutes = 0;
        decimal last_COL_In_Motion_time_in_minutes = 0;
        decimal last_COL_Determination_time_in_minutes = 0;
        decimal last_COL_Interval_Inside_time_in_minutes = 0;
        decimal last_Regular_At_Rest_time_in_minutes = 0;
        decimal last_Regular_In_Motion_time_in_minutes = 0;

        public decimal myGemFormLackingVibMotion = 5;
        public decimal myGemFormVibMotion = 5;

        /// <summary>
        /// Fixed alert texts whose only line breaks are the embedded \n sequences. Spacing inside
        /// them is kept exactly as written.
        /// </summary>
        private string mixedProductAlertTextRead = "Configuration settings were requested for a SmartOneB.\nFACTORY DEFAULT accelerometer settings for SmartOneC will be loaded onto form.\nPlease verify desired accelerometer settings before programming devices.";
        private string mixedProductAlertTextOpen = "Configuration file returned FACTORY DEFAULT accelerometer settings   \n for SmartOneC; they have been loaded onto form.\nPlease verify desired accelerometer settings before programming devices.";
        private string mixedProductsWithMotion = "Configuration settings were requested from chosen device.\nBoth SmartOne Bs and SmartOne Cs/Solars were detected.\nFACTORY DEFAULT vibration detection settings for alternate device will be loaded onto form.\nIf using motion, please verify desired motion detection settings before programming devices.";
        private string mixedProductsWithMotionTitle = "Mixed Products Alert";
        // Indents of the welcome text: the header line and the step lines.
        private static int welcomeHeaderIndent = 4;
        /// <summary>
        /// These are static so the instance field initializer below may read them. C# does not let
        /// an instance field initializer read other instance fields, and static values are set
        /// before any form exists.
        /// </summary>
        private static int welcomeStepIndent = 8;
        /// <summary>
        /// Built once per form from Indent. The header line gets 4 spaces, each step line gets 8,
        /// and the wrapped second line of step 1 gets 8 + 6 = 14.
        /// </summary>
        private string mixedProductAlertTextWelcome = "The SmartOne Configuration Software has been updated to handle using SmartOne Bs,\n SmartOne Cs and SmartOne Solars for programming.\nThis software can also read the configuration from a SmartOne B for use in programming a \nSmartOne C. \n\n" + Indent(welcomeHeaderIndent) + "To use a SmartOne B Configuration, please perform the following steps:\n\n" + Indent(welcomeStepIndent) + "1.  Read the Configuration from the SmartOne B and save it to the new \n"
                                                                    + Indent(welcomeStepIndent + 6) + "compatible format. (.gcfg4)\n" + Indent(welcomeStepIndent) + "2.  Save the Configuration File for later use. \n" + Indent(welcomeStepIndent) + "3.  Program all devices as needed.";
        private bool firstTimeShown = true;


        /// <summary>
        /// CENTERJ has no initializer, so it holds 0, while LEFTJ is 1. These are the alignment
        /// values passed on as myTextAlignment to myMessageBox.
        /// </summary>
        private int CENTERJ;
        private int LEFTJ = 1;
        /// <summary>
        /// Field initializers create these configuration objects before the constructor body runs,
        /// so they already exist when InitializeComponent is called.
        /// </summary>
        private cAccumCountParameters geminiAccumCountParameters = new cAccumCountParameters();
        private cGeminiConfigParameters geminiOperationalConfigParameters = new cGeminiConfigParameters();
        private cMotionCOLParameters geminiMotionCOLParameters = new cMotionCOLParameters();
        private cS1CMotionCOLParameters smartOneCMotionCOLParameters = new cS1CMotionCOLParameters();
        private cSmartOneCUserConfiguratioparameters cSmartOneCUserConfiguratioparameters = new cSmartOneCUserConfiguratioparameters();
        private cSmartOneCAccelerometerParameters smartOneCAccelerometerParameters = new cSmartOneCAccelerometerParameters();
        private cSmartOneSolarSpeedAndHeadingParameter smartOneSolarSpeedAndHeadingParameter = new cSmartOneSolarSpeedAndHeadingParameter();
        private cSmartOneSolarPowerOnOffParameter smartOneSolarPowerOnOffParameter = new cSmartOneSolarPowerOnOffParameter();
        private smartOneCGPSParameters smartOneCGPSOnOffParameters = new smartOneCGPSParameters();
        private cAccumulateCountConfiguration myAccumConfig = new cAccumulateCountConfiguration();
        private cOperationalConfiguration myOpConfig = new cOperationalConfiguration();
        private cMotionCOLConfiguration myMotionConfig = new cMotionCOLConfiguration();
        private cS1CMotionCOLConfiguration myS1CMotionConfig = new cS1CMotionCOLConfiguration();
        private cSmartOneCAccelerometerConfiguration myAccelerometerConfig = new cSmartOneCAccelerometerConfiguration();
        /// <summary>
        /// Twelve unsigned 16-bit entries, each 0 to 65535, all 0 at start.
        /// </summary>
        private ushort[] timeIntervalArray = new ushort[12];
        private cQueryStateResponse geminiQueryStateResponse = new cQueryStateResponse();
        /// <summary>
        /// Nine-byte buffer, all zero until filled.
        /// </summary>
        private byte[] setESNMessage = new byte[9];

        /// <summary>
        /// Twelve slots each. The strings start as null and the bools as false.
        /// </summary>
        private string[] GMT_TimesArray = new string[12];
        private bool[] accum_loc_array = new bool[12];
        private RichTextBox logErrorsRichTextBox = new System.Windows.Forms.RichTextBox();
        /// <summary>
        /// Fixed buffers of 50, 97 and 98 bytes. An array keeps the length it was created with, so
        /// whatever is placed in one must fit that length.
        /// </summary>
        private byte[] RXBuffer = new byte[50];
        private byte[] fileReadBuffer = new byte[97];
        private byte[] fileWriteBuffer = new byte[98];

        public string fileName;

        private bool drag;

        private bool loadOrReset;
        private System.Drawing.Point start_point = new System.Drawing.Point(0, 0);
        /// <summary>
        /// This permission covers C:/Taltevia and everything under it, which includes the Files
        /// folder used above.
        /// </summary>
        private FileIOPermission filePermission = new FileIOPermission(FileIOPermissionAccess.AllAccess, Path.GetFullPath(@"C:/Taltevia"));
        private bool successfullyExtractedData;

        private GeneralLogWrite logWrite = GeneralLogWrite.getInstance();

        /// <summary>
        /// Control fields have no initializers, so they stay null until assigned. The constructor
        /// calls InitializeComponent before it touches AccumulateTimesOfDay_Label.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabControl MineControl1;
        private System.Windows.Forms.TabPage locationMessagesTabPage;
        private System.Windows.Forms.TabPage motionSettingsTabPage;
        private System.Windows.Forms.TabPage inputSettingsTabPage;
        private System.Windows.Forms.TabPage optionsTabPage;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.Button clearButton;
        private System.Windows.Forms.Button removeButton;
        private System.Windows.Forms.Button viewConfigSummaryButton;
        private System.Windows.Forms.Button programButton;
        private System.Windows.Forms.Label minsLabel;
        private System.Windows.Forms.Label hoursLabel;
        private System.Windows.Forms.Label daysLabel;
        private System.Windows.Forms.Timer TalteviaTimer;
        private System.Windows.Forms.Label motionTrackerInMotionLabel;
        private System.Windows.Forms.TabPage insideSquareTabPage;
        private System.Windows.Forms.RadioButton timesOfDayMessageRadioButton;
        private System.Windows.Forms.RadioButton intervalMessageRadioButton;
        private System.Windows.Forms.ListBox localTimeListBox;
        private System.Windows.Forms.ListBox GMTTimeListBox2;
        private System.Windows.Forms.Panel CPU_TimePanel;
        private System.Windows.Forms.GroupBox COL_RelAreaGroupBox;
        private System.Windows.Forms.Label distanceOutsideCOLSquareLabel;
        private System.Windows.Forms.Label insideCOLMinsLabel;
        private System.Windows.Forms.Label insideCOLHoursLabel;
        private System.Windows.Forms.Label insideCOLDaysLabel;
        private System.Windows.Forms.Label messageIntervalInsideCOLLabel;
        private System.Windows.Forms.ComboBox insideSquareDistanceComboBox;
        private System.Windows.Forms.Label statisticsIntervalLabel;
        private System.Windows.Forms.Label replaceBatteryIntervalLabel;
        private System.Windows.Forms.Label unitTurnedOnMessageLabel;
        private System.Windows.Forms.Label statisticsIntervalMinsLAbel;
        private System.Windows.Forms.Label replaceBattIntervalMinsLAbel;
        private System.Windows.Forms.Label statisticsIntervalHoursLAbel;
        private System.Windows.Forms.Label replaceBattIntervalHoursLAbel;
        private System.Windows.Forms.Label statisticsIntervalDaysLAbel;
        private System.Windows.Forms.Label replaceBattIntervalDaysLAbel;
        private System.Windows.Forms.GroupBox accumulateCountMessageGroupBox;
        private System.Windows.Forms.GroupBox inputMessageIntervalGroupBox;
        private System.Windows.Forms.GroupBox inputStateMessageGroupBox;
        private System.Windows.Forms.TabControl inputStateMessageTabControl;
        private System.Windows.Forms.TabPage inputStateMessageInput1TabPage;
        private System.Windows.Forms.TabPage inputStateMessageInput2TabPage;
        private System.Windows.Forms.TabControl accumulateCountMessageTabControl;
        private System.Windows.Forms.TabPage accumulateCountMessageInput1TabPage;
        private System.Windows.Forms.TabPage accumulateCountMessageInput2TabPage;
        private System.Windows.Forms.TabControl inputMessageIntervalTabControl;
        private System.Windows.Forms.TabPage inputMessageIntervalInput1TabPage;
        private System.Windows.Forms.Label accumCountIntervalMinsLabel;
        private System.Windows.Forms.Label accumCountIntervalHoursLabel;
        private System.Windows.Forms.Label accumCountIntervalDaysLabel;
        private System.Windows.Forms.Label input1StateLabel;
        private System.Windows.Forms.TabPage accumulateCountMessageVibTabPage;
        private System.Windows.Forms.Button backButton;
        private System.Windows.Forms.Button nextButton;
        private System.Windows.Forms.Button refreshESNButton;
        private System.Windows.Forms.ListView firmwareESNListView;
        private System.Windows.Forms.ColumnHeader ESNColumnHeader;
        private System.Windows.Forms.ColumnHeader TIFWVersionColumnHeader;
        private System.Windows.Forms.GroupBox messageIntervalGroupBox;
        private System.Windows.Forms.CheckBox input1ChangeState_EnabledCheckBox;
        private System.Windows.Forms.Label input2StateLabel;
        private System.Windows.Forms.Label input1IntervalLabel;
        private System.Windows.Forms.Label input2IntervalLabel;
        private System.Windows.Forms.Label accumIntervalLabel;
        private System.Windows.Forms.Label input1AccumulateHoursLabel;
        private System.Windows.Forms.Label countEventsInput1Label;
        private System.Windows.Forms.Label accumHoursInput1Label;
        private System.Windows.Forms.Label sendAccumCountInput1Label;
        private System.Windows.Forms.Label accumCountVibrationLabel;
        private System.Windows.Forms.GroupBox motionSettingsGroupBox;
        private System.Windows.Forms.Label SOVHoursLabel;
        private System.Windows.Forms.Label SOVDaysLabel;
        private System.Windows.Forms.Label SOVSecsLabel;
        private System.Windows.Forms.Label insideCOLCheckRateLabel;
        private System.Windows.Forms.Label insideCOLUserConfiguration;
        private System.Windows.Forms.Label InMotionMinsLabel;
        private System.Windows.Forms.Label InMotionHoursLabel;
        private System.Windows.Forms.Label InMotionDaysLabel;
        private System.Windows.Forms.Label currentGMTTimeLabel;
        private System.Windows.Forms.Label currentLocalTimeLabel;
        private System.Windows.Forms.RadioButton input1OpensRadioButton;
        private System.Windows.Forms.RadioButton input1ClosesRadioButton;
        private System.Windows.Forms.CheckBox input1Interval_EnabledCheckBox;
        private System.Windows.Forms.RadioButton input1BothRadioButton;
        private System.Windows.Forms.CheckBox accumulateInput1CheckBox;
        private System.Windows.Forms.ComboBox input1SendMessage_ComboBox;
        private System.Windows.Forms.Panel input1Panel;
        private System.Windows.Forms.Panel input1SendMessagePanel;
        private System.Windows.Forms.RadioButton input1IntervalOpenedRadioButton;
        private System.Windows.Forms.RadioButton input1IntervalClosedRadioButton;
        private System.Windows.Forms.Panel input2Panel;
        private System.Windows.Forms.RadioButton input2OpensRadioButton;
        private System.Windows.Forms.ComboBox input2SendMessage_ComboBox;
        private System.Windows.Forms.RadioButton input2ClosesRadioButton;
        private System.Windows.Forms.RadioButton input2BothRadioButton;
        private System.Windows.Forms.CheckBox input2ChangeState_EnabledCheckBox;
        private System.Windows.Forms.Panel input2SendMessagePanel;
        private System.Windows.Forms.RadioButton input2IntervalOpenedRadioButton;
        private System.Windows.Forms.RadioButton input2IntervalClosedRadioButton;
        private System.Windows.Forms.CheckBox input2Interval_EnabledCheckBox;
        private System.Windows.Forms.CheckBox accumulateInput2CheckBox;
        private System.Windows.Forms.Panel accumulateCountMessageInput1Panel;
        private System.Windows.Forms.RadioButton accumulateCountInput1OpenedRadioButton;
        private System.Windows.Forms.RadioButton accumulateCountInput1ClosedRadioButton;
        private System.Windows.Forms.Panel accumulateCountMessageInput2Panel;
        private System.Windows.Forms.RadioButton accumulateCountInput2OpenedRadioButton;
        private System.Windows.Forms.RadioButton accumulateCountInput2ClosedRadioButton;
        private System.Windows.Forms.CheckBox accumulateCountVibrationCheckBox;
        private System.Windows.Forms.Panel accumulateCountInput1SendPanel;
        private System.Windows.Forms.Panel accumulateCountInput2SendPanel;
        private System.Windows.Forms.Label sendAccumCountInput2Label;
        private System.Windows.Forms.Label countEventsInput2Label;
        private System.Windows.Forms.Label accumHoursInput2Label;
        private System.Windows.Forms.Panel accumulateCountVibrationSendPanel;
        private System.Windows.Forms.Label sendAccumCountVibrationLabel;
        private System.Windows.Forms.Label accumHoursVibrationLabel;
        private System.Windows.Forms.CheckBox statisticsIntervalCheckBox;
        private System.Windows.Forms.CheckBox replaceBatteryIntervalCheckBox;
        private System.Windows.Forms.Panel replaceBatteryIntervalPanel;
        private System.Windows.Forms.Panel statisticsIntervalPanel;
        private System.Windows.Forms.Label inputIntervalWhileMinsLabel;
        private System.Windows.Forms.Label InputIntervalLabel;
        private System.Windows.Forms.Label inputIntervalWhileHoursLabel;
        private System.Windows.Forms.Label inputIntervalWhileDaysLabel;
        private System.Windows.Forms.CheckBox insideCOLIntervalEnabledCheckBox;
        private System.Windows.Forms.Panel insideCOLIntervalNumericPanel;
        private System.Windows.Forms.ColumnHeader COMSColumnHeader;
        private System.Windows.Forms.Panel accumCountMessageIntervalPanel;
        private System.Windows.Forms.CheckBox accumCountMessageIntervalCheckBox;
        private System.Windows.Forms.Panel accumulateCountMessageIntervalPanel;
        private System.Windows.Forms.Panel InputIntervalWhilePanel;
        private System.Windows.Forms.OpenFileDialog geminiLoadFileDialog;
        private System.Windows.Forms.SaveFileDialog geminiSaveFileDialog;
        private System.Windows.Forms.GroupBox OptionsGroupBox;
        private System.Windows.Forms.Panel inMotionMessagePanel;
        private System.Windows.Forms.CheckBox inMotionMessageCheckBox;
        private System.Windows.Forms.TabPage modeOfOperationTabPage;
        private System.Windows.Forms.GroupBox modeOfOperationGroupBox;
        private System.Windows.Forms.Panel motionModePanel;
        private System.Windows.Forms.RadioButton wMotionReportingRadioButton;
        private System.Windows.Forms.RadioButton woMotionReportingRadioButton;
        private System.Windows.Forms.RadioButton trackingModeRadioButton;
        private System.Windows.Forms.RadioButton relocationModeRadioButton;
        private System.Windows.Forms.RadioButton changeOfLocationModeRadioButton;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label dividerLabel;
        private System.Windows.Forms.Panel geminiPanel;
        private System.Windows.Forms.Button redXButton;
        private System.Windows.Forms.Button questionMarkButton;
        private System.Windows.Forms.Button vibrationSettingsButton;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Button vibeSensorSettingsButton2;
        private System.Windows.Forms.GroupBox leavingGeoRangeGroupBox;
        private System.Windows.Forms.Label inMotionOutsideHoursLAbel;
        private System.Windows.Forms.Label inMotionOutsideMinsLAbel;
        private System.Windows.Forms.Label inMotionOutsideDaysLAbel;
        private System.Windows.Forms.Panel relocationRecenteringMessagePanel;
        private System.Windows.Forms.CheckBox relocationAtRestMessageCheckBox;
        private System.Windows.Forms.Label COL_ReCenterMessageLabel;
        private System.Windows.Forms.Label messageIntervalOutsideCOLLabel;
        private System.Windows.Forms.Label SOVMinsLabel;
        private System.Windows.Forms.Panel changeOfLocationMessagePanel;
        private System.Windows.Forms.CheckBox outsideCOLAtRestIntervalCheckBox;
        private System.Windows.Forms.Label intervalOutsideCOLAtRestDaysLabel;
        private System.Windows.Forms.ListBox messageListBox;
        private System.Windows.Forms.Label input1CountEventsLabel;
        private System.Windows.Forms.CheckBox countInput1CheckBox;
        private System.Windows.Forms.Label input2CountEventsLabel;
        private System.Windows.Forms.Label input2AccumulateHoursLabel;
        private System.Windows.Forms.CheckBox countInput2CheckBox;
        private System.Windows.Forms.Button minimizeButton;
        private System.Windows.Forms.MenuStrip TalteviaMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newDefaultConfigurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadConfigurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem readConfigurationFromDeviceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveConfigurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openProgrammingHistoryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deviceTestingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadStatisticalInformationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutTalteviaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fAQToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem testVibrationSensorSensitivityToolStripMenuItem;
        private System.Windows.Forms.Panel messagePanel;
        private myNUD daysNUD;
        private myNUD minsNUD;
        private myNUD hoursNUD;
        private myNUD insideSquareDistanceNUD;
        private myNUD userconfigurationNUD;
        private myNUD intervalInsideCOLDaysNUD;
        private myNUD intervalInsideCOLMinsNUD;
        private myNUD intervalInsideCOLHoursNUD;
        private myNUD statisticsIntervalMinsNUD;
        private myNUD replaceBatteryIntervalMinsNUD;
        private myNUD statisticsIntervalHoursNUD;
        private myNUD replaceBatteryIntervalHoursNUD;
        private myNUD statisticsIntervalDaysNUD;
        private myNUD replaceBatteryIntervalDaysNUD;
        private myNUD accumulateCountMinsNUD;
        private myNUD accumulateCountHoursNUD;
        private myNUD accumulateCountDaysNUD;
        private myNUD input1AccumHoursNUD;
        private myNUD input1CountEventsNUD;
        private myNUD COLDeterminationIntervalDaysNUD;
        private myNUD COLDeterminationIntervalMinsNUD;
        private myNUD COLDeterminationIntervalHoursNUD;
        private myNUD COLDeterminationIntervalSecsNUD;
        private myNUD inMotionIntervalMinsNUD;
        private myNUD inMotionIntervalHoursNUD;
        private myNUD inMotionIntervalDaysNUD;
        private myNUD input2CountEventsNUD;
        private myNUD input2AccumHoursNUD;
        private myNUD vibrationAccumHoursNUD;
        private myNUD inputIntervalMinsNUD;
        private myNUD inputIntervalHoursNUD;
        private myNUD inputIntervalDaysNUD;
        private myNUD intervalOutsideCOLInMotionMinsNUD;
        private myNUD intervalOutsideCOLInMotionDaysNUD;
        private myNUD intervalOutsideCOLInMotionHoursNUD;
        private System.Windows.Forms.Panel outsideCOLAtRestIntervalPanel;
        private myNUD intervalOutsideCOLAtRestMinsNUD;
        private System.Windows.Forms.Label atRestOutsideHoursLabel;
        private myNUD intervalOutsideCOLAtRestDaysNUD;
        private System.Windows.Forms.Label atRestOutsideMinsLabel;
        private myNUD intervalOutsideCOLAtRestHoursNUD;
        private System.Windows.Forms.Label atRestOutsideDaysLabel;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Button abortSearchButton;
        private System.Windows.Forms.Timer toolTipTimer;
        private System.Windows.Forms.ListBox timeIntervalListBox;
        private System.Windows.Forms.Panel TimesOfDay_Panel;
        private System.Windows.Forms.RadioButton accumulationRB;
        private System.Windows.Forms.RadioButton locationRadioButton;
        private System.Windows.Forms.CheckBox TimeOfDay_CB;
        private System.Windows.Forms.Label AccumulateTimesOfDay_Label;
        private System.Windows.Forms.TabPage inputMessageIntervalVibTabPage;
        private System.Windows.Forms.Panel vibSendMessagePanel;
        private System.Windows.Forms.RadioButton vibIntervalSOLVRadioButton;
        private System.Windows.Forms.RadioButton vibIntervalSOVRadioButton;
        private System.Windows.Forms.CheckBox vibInterval_EnabledCheckBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TabPage inputStateMessageVibTabPage;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel vibPanel;
        private System.Windows.Forms.RadioButton vibExitsRadioButton;
        private System.Windows.Forms.ComboBox vibSendMessage_ComboBox;
        private System.Windows.Forms.RadioButton vibEntersRadioButton;
        private System.Windows.Forms.RadioButton vibBothRadioButton;
        private System.Windows.Forms.CheckBox vibChangeState_EnabledCheckBox;
        private System.Windows.Forms.Panel accumulateHoursRadioButtonPanel;
        private System.Windows.Forms.RadioButton accumulateCountVibSOLVRadioButton;
        private System.Windows.Forms.RadioButton accumulateCountVibSOVRadioButton;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ToolStripMenuItem productSpecificationToolStripMenuItem;
        private System.Windows.Forms.Button motDetectionSettingsButton;
        private System.Windows.Forms.ToolStripMenuItem test2ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mixedProductsWelcomeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem smartOneBToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem smartOneCToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem smartOneBToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem smartOneCToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem smartOneSolarToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem smartOneSolarToolStripMenuItem1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RadioButton bluetoothRadioButton;
        private System.Windows.Forms.RadioButton serialPortRadioButton;
        private System.Windows.Forms.Label connectByLabel;
        private System.Windows.Forms.Button dfuButton;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox powerOnOffCheckbox;
        private System.Windows.Forms.CheckBox speedAndHeadingCheckbox;
        private System.Windows.Forms.CheckBox do_not_show;
        private System.Windows.Forms.ColumnHeader deviceStatus;
        private System.Windows.Forms.GroupBox InputContactGroup;
        private System.Windows.Forms.TabControl tabControlContact;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.RadioButton wettedContactRadioButtonInput1;
        private System.Windows.Forms.RadioButton dryContactRadioButtonInput1;
        private System.Windows.Forms.RadioButton wettedContactRadioButtonInput2;
        private System.Windows.Forms.RadioButton dryContactRadioBoxInput2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label9;
        private myNUD hysteresisValue;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ToolStripMenuItem airFinderConfigurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem continousGPSMode;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.CheckBox checkboxAirFinder;
        /// <summary>
        /// The only control field declared public, so code outside the form can read or set it
        /// directly.
        /// </summary>
        public System.Windows.Forms.CheckBox checkBoxContinousGPSMode;
        private System.Windows.Forms.Label labelAirfinder;
        private System.Windows.Forms.Label labelContinousGps;
        private System.Windows.Forms.CheckBox checkBoxBeaconingEnabled;

        #region verystaticstuff

        /// <summary>
        /// Binds to the user32 function of that name. Once called, Windows stops putting a ghost
        /// copy in place of this process's windows when they stop answering messages, for the rest
        /// of the process's life.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "DisableProcessWindowsGhosting")]
        public static extern void DisableProcessWindowsGhosting();

        /// <summary>
        /// InitializeComponent comes first so the label moved at the end already exists. Setup in
        /// sCOMSError runs next, before any folder or file work.
        /// </summary>
        public geminiConfigToolForm()
        {
            InitializeComponent();

            // Runs on every construction of the form, not just the first.
            sCOMSError.InstantiateArrays();

            // CreateDirectory also makes any missing parent folder, so this one call builds
            // C:/Taltevia as well. When the folder already exists, nothing changes.
            if (Directory.Exists("C:/Taltevia/Files/") == false)
            {
                Directory.CreateDirectory("C:/Taltevia/Files/");
            }
            if (Directory.Exists("C:/Taltevia/Files/") == false)
            {
                Directory.CreateDirectory("C:/Taltevia/Files/");
            }
            // File.Create returns an open FileStream, and disposing it at once closes the handle
            // so the new empty file is not left locked. An existing file is never recreated, so
            // earlier history is kept.
            if (File.Exists("C:/Taltevia/Files/History.thist2") == false)
            {
                File.Create("C:/Taltevia/Files/History.thist2").Dispose();
            }
            // The error log follows the same pattern: it is created empty only when absent, and
            // existing entries stay.
            if (File.Exists("C:/Taltevia/Files/Error.log2") == false)
            {
                File.Create("C:/Taltevia/Files/Error.log2").Dispose();
            }


            // Demand throws SecurityException if the code does not have full access to C:/Taltevia.
            // This happens after the folders and files have already been created.
            filePermission.Demand();

            // Runs after InitializeComponent, so this position (X of 296 + 8 = 304, Y of 15)
            // replaces any location set for the label earlier in construction.
            AccumulateTimesOfDay_Label.Location = new System.Drawing.Point(296 + 8, 15);//add 8 for 'just move close' to location

        }


        #endregion
        /// <summary>
        /// Unsigned 16-bit, so it holds 0 to 65535.
        /// </summary>
        private ushort tmpColSize;

        /// <summary>
        /// Returns count spaces: Indent(4) gives four spaces and Indent(0) an empty string, while a
        /// negative count makes PadLeft throw ArgumentOutOfRangeException. It is static so field
        /// initializers can call it.
        /// </summary>
        public static string Indent(int count)
        {
            return "".PadLeft(count);
        }

        /// <summary>
        /// Shows a fixed test text through displayMessage, passing CENTERJ as the alignment.
        /// </summary>
        private void ThreadProcSafe()
        {
            this.displayMessage("This text was set safely.", "title", CENTERJ);
        }

        /// <summary>
        /// Forwards with CENTERJ as the alignment. The cross-thread path in the three-argument
        /// overload calls back into this one, so a message raised off the form's thread is shown
        /// with CENTERJ on the form's thread.
        /// </summary>
        public void displayMessage(string text, string title)
        {
            this.displayMessage(text, title, CENTERJ);
        }

        /// <summary>
        /// Builds a box first, then either re-enters through Invoke on the form's thread or
        /// positions and shows it. On the Invoke path, the box built here is not shown; a fresh one
        /// is made on the form's thread.
        /// </summary>
        public void displayMessage(string text, string title, int myTextAlignment)
        {
            myMessageBox mb = new myMessageBox(text, title, true, myTextAlignment);
            // With engrVersion set, every message is also written to the general log. On the
            // Invoke path this happens once on the calling thread and again during the pass on the
            // form's thread.
            if (engrVersion)
            {
                logWrite.generalLogWriting("Title " + title + " Text: " + text);
            }
            //our object can not display msg box, so lets try to do somedelegates now
            if (this.newMessageMessBox.InvokeRequired)
            {
                // Invoke blocks the calling thread until the delegate has run on the form's
                // thread, and it passes only the text and the title.
                displayMessageCallback d = new displayMessageCallback(displayMessage);
                this.Invoke(d, new object[] { text, title });
            }
            else
            {
                // Centers the box over the form. For example, a form at X 100 that is 800 wide and
                // a box 400 wide give 100 + (800 - 400) / 2 = 300; Y is worked out the same way
                // from the heights.
                mb.Location = new System.Drawing.Point(Location.X + (this.Width - mb.Width) / 2, Location.Y + (this.Height - mb.Height) / 2);
                // A manual start position makes Show keep the Location just set instead of picking
                // its own placement.
                mb.StartPosition = FormStartPosition.Manual;
                // The title is written to this form's own caption, and only the text goes onto the
                // box's label.
                this.Text = title;
                mb.myMessageBoxLabel.Text = text;
                // Show is modeless, so it returns at once and the caller carries on while the box
                // stays up. Activate then brings the box to the front, and Refresh paints it
                // before the form's thread returns to its message loop.
                mb.Show();
                mb.Activate();
                mb.Refresh();
            }
        }

        /// <summary>
        /// Uses the same display steps as displayMessage, but creates the box with false as its
        /// third argument and returns it. The caller then holds the box and closes it later through
        /// hideMessageBox.
        /// </summary>
        public myMessageBox displayMessageToHide(string text, string title, int myTextAlignment)
        {
            myMessageBox mb = new myMessageBox(text, title, false, myTextAlignment);
            if (engrVersion)
            {
                // Logs the title followed by the box object turned into text, not the message text
                // itself.
                logWrite.generalLogWriting("title " + title + mb);
            }
            //our object can not display msg box, so lets try to do somedelegates now
            if (this.newMessageMessBox.InvokeRequired)
            {
                // The box is built and shown on the UI thread, and that box is the one handed back;
                // the one built on this thread is released.
                mb.Dispose();
                // The lambda repeats the call on the form's thread, where InvokeRequired is false
                // so the box is shown there. Invoke hands back the lambda's return value as an
                // object, which is cast back to myMessageBox.
                mb = (myMessageBox)this.Invoke(new Func<myMessageBox>(() => displayMessageToHide(text, title, myTextAlignment)));
            }
            else
            {
                mb.Location = new System.Drawing.Point(Location.X + (this.Width - mb.Width) / 2, Location.Y + (this.Height - mb.Height) / 2);
                mb.StartPosition = FormStartPosition.Manual;
                this.Text = title;
                mb.myMessageBoxLabel.Text = text;
                mb.Show();
                mb.Activate();
                mb.Refresh();
            }
            // On either path, the returned box was created and shown on the form's thread. This
            // lets hideMessageBox dispose it through that box's own Invoke.
            return mb;
        }

        /// <summary>
        /// The parameter has the same name as the newMessageMessBox field and hides it, so the box
        /// passed in is disposed, not the field. Invoke runs Dispose on the box's own thread and
        /// waits for it to finish, so by the time this returns the box has been closed and
        /// released, whatever thread called.
        /// </summary>
        public void hideMessageBox(myMessageBox newMessageMessBox)
        {
            newMessageMessBox.Invoke(new System.Action(() =>
            {
                newMessageMessBox.Dispose();
            }));
        }
    }
}
