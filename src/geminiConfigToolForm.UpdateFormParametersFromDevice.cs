/*
 * Fills the configuration form's controls from parameter structures already read from a device. It
 * sets control values and then calls the form's own click and change handlers directly, so each
 * section lays itself out as if a user had made the choice. The low two bits of the gemini and
 * SmartOne C motion flag bytes choose among the tracking, change-of-location and relocation
 * layouts, and tracking splits further into one repeating interval or up to twelve time-of-day
 * slots, each entered through addButton_Click. After the mode sections, the two contact inputs,
 * the vibration input and the general messaging intervals are loaded from their setup bit fields.
 * The shared loadOrReset flag is held true for the whole run and restored at the end, while
 * several parameter fields, such as time-of-day intervals and count modulos, are rewritten in
 * place during the load.
 */
using System;
using System.Management;
using System.Collections;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Threading;



namespace SMARTONEB
{   public partial class geminiConfigToolForm : System.Windows.Forms.Form
    {   private void updateFormParametersFromDevice(uint myESNVariable)
        {   bool tempLoadOrReset = loadOrReset; //We don't want to run the 
                                     //initializeParameters() method
                                     //whenever we change the MineControl
                                     //SelectedIndex in this method.

            loadOrReset = true;

            // Every loading step runs inside this try. Any exception, such as a NumericUpDown
            // refusing a Value outside its Minimum..Maximum range or a Convert call overflowing,
            // skips all later sections and goes to the catch, which leaves the form partly loaded.
            // Selecting the first tab and calling clearButton_Click before anything else gives
            // each later section a blank starting point, so these two calls must stay ahead of
            // everything that follows.
            try
            {   MineControl1.SelectedIndex = 0; //This is done just to 
                                                //mimick opening the
                                                //Config Tool for the
                                                //first time when 
                                                //clearButton_Click is
                                                //executed.
                                                

                                                

                clearButton_Click(this, System.EventArgs.Empty); //All of our 
                                                                 //ACCUM_COUNT_MSG boxes 
                                                                 //are loaded with this 
                                                                 //call, so they don't need
                                                                 //to be loaded below.

                if((geminiMotionCOLParameters.MotionBitFlags & 3) == 0 || 
                   (smartOneCMotionCOLParameters.MotionBitFlagsC & 3) == 0)
                {   trackingModeRadioButton.Checked = true;
                    // The tracking layout is reached when the low two bits of either flag byte are
                    // 0, even if the other byte holds 1, 2 or 3. For example, MotionBitFlags 0x01
                    // with MotionBitFlagsC 0x00 still lands here. The else-if branches further
                    // down are taken only when neither byte has 0 in those bits.
                    trackingModeRadioButton_Click(this, System.EventArgs.Empty); //All of our 
                                                    //TRACKING related setting boxes 
                                                    //are loaded with this call, so they don't 
                                                    //need to be loaded below.

                    if((geminiMotionCOLParameters.MotionBitFlags & 128) != 0 || 
                       (smartOneCMotionCOLParameters.MotionBitFlagsC & 128) != 0)
                    {   modeOfOperation = Mode_Of_Operation.StandardWO;
                        // Bit 7 (value 128) of either flag byte selects with-motion reporting.
                        // modeOfOperation is set before the radio and its click handler, so the
                        // field already holds StandardWO when that handler runs.
                        wMotionReportingRadioButton.Checked = true;
                        wMotionReportingRadioButton_Click(this, System.EventArgs.Empty);
                        // An InMotionInterval of 0 leaves the in-motion message unchecked. A
                        // nonzero value is loaded into the in-motion NUDs later, after the
                        // interval sections.
                        if(geminiMotionCOLParameters.InMotionInterval == 0)
                        {   inMotionMessageCheckBox.Checked = false;
                        }




                        // isSmartOneC works from the ESN passed into this method, and its result
                        // decides whether the vibration sensor string is overwritten below.
                        bool isVersionSmartOneC = isSmartOneC(myESNVariable);
                        // readingConfigFromDevice is shared form state. It is raised here only for
                        // the check that follows, and both branches of that check lower it again.
                        readingConfigFromDevice = true;
                        // Masking with 124 keeps bits 2 through 6, and dividing by 4 shifts them
                        // down to give a value from 0 to 31. For example, MotionBitFlagsC 45 & 124
                        // = 44, and 44 / 4 = 11, which is stored as the string "11".
                        myGemFormS1CMotion = Convert.ToString((smartOneCMotionCOLParameters.MotionBitFlagsC & 124) / 4); //motion
                        // This applies the same extraction to the gemini flag byte. The result may
                        // be replaced just below when the ESN belongs to a SmartOne C.
                        myGemFormVibSensorMotion = Convert.ToString((geminiMotionCOLParameters.MotionBitFlags & 124) / 4);
                        // Only the SmartOne C case changes the vibration sensor string, which it
                        // sets to "12". Both paths leave readingConfigFromDevice false once this
                        // block ends.
                        if(readingConfigFromDevice & isVersionSmartOneC)
                        {
                            myGemFormVibSensorMotion = "12";
                            readingConfigFromDevice = false;
                        }
                        else if (readingConfigFromDevice)                            
                            readingConfigFromDevice = false; //Populate the variables so that it offers sugestions such as 2.0

                        

                        // Attack and Decay are copied as decimals into the form's vibration
                        // fields, with no scaling.
                        myGemFormVibMotion = Convert.ToDecimal(geminiMotionCOLParameters.Attack);
                        myGemFormLackingVibMotion = Convert.ToDecimal(geminiMotionCOLParameters.Decay);

                        // The integer part and the tenths part of each accelerometer threshold are
                        // kept separately here, and are also combined a few lines below.
                        myGemFormOneAxisInt = Convert.ToDecimal(smartOneCAccelerometerParameters.OneAxisInt);
                        myGemFormOneAxisDec = Convert.ToDecimal(smartOneCAccelerometerParameters.OneAxisDec);
                        myGemFormTwoAxesInt = Convert.ToDecimal(smartOneCAccelerometerParameters.TwoAxesInt);
                        myGemFormTwoAxesDec = Convert.ToDecimal(smartOneCAccelerometerParameters.TwoAxesDec);

                        // Multiplication binds tighter than addition, so this computes Int +
                        // Dec/10. For example, OneAxisInt 2 and OneAxisDec 5 give 2 + 0.5 = 2.5.
                        // The literal .1 makes the sum a double, and Convert.ToDecimal turns it
                        // into the decimal field.
                        myGemFormOneAxis = Convert.ToDecimal(smartOneCAccelerometerParameters.OneAxisInt+.1 * smartOneCAccelerometerParameters.OneAxisDec);
                        // The two-axis threshold is built the same way: TwoAxesInt 1 and
                        // TwoAxesDec 0 give 1.0.
                        myGemFormTwoAxes = Convert.ToDecimal(smartOneCAccelerometerParameters.TwoAxesInt+.1 * smartOneCAccelerometerParameters.TwoAxesDec);

                        // Writes the raw accelerometer parts, the extracted motion value and the
                        // undecoded MotionBitFlagsC byte to the general log, so the form's values
                        // can be compared with the device bytes.
                        logWrite.generalLogWriting(" |1400| " + myGemFormOneAxisInt + "|" + myGemFormOneAxisDec + "|" + myGemFormTwoAxesInt + "|" + myGemFormTwoAxesDec + "|" + myGemFormS1CMotion + "||||" + smartOneCMotionCOLParameters.MotionBitFlagsC);
                    }
                    else
                    {   woMotionReportingRadioButton.Checked = true;
                        // Without bit 7, the without-motion radio is chosen and its handler lays
                        // out that variant. The vibration and accelerometer form fields are not
                        // loaded in this branch.
                        woMotionReportingRadioButton_Click(this, System.EventArgs.Empty);
                    }

                    //Reference: Adjust_To_NVM()
                    hysteresisValue.Value = geminiOperationalConfigParameters.Hysteresis >> 2; //move over two bits

                    // Only an Enabled value of exactly 1 ticks the speed-and-heading box and runs
                    // its click handler here. The Checked state is set again for every value after
                    // the power on/off bits are read.
                    if (smartOneSolarSpeedAndHeadingParameter.Enabled == 1)
                    {
                        speedAndHeadingCheckbox.Checked = true;
                        speedAndHeadingCheckbox_Click(this, System.EventArgs.Empty);
                    }
   
                    // Bit 6 (value 64) of Channel_Interval carries the continuous GPS setting.
                    // When the bit is set, the checkbox is shown checked on both branches, and
                    // isAuthenticatedForGPS only decides whether the group can be edited.
                    if ((geminiOperationalConfigParameters.Channel_Interval & 64) == 64) //64 == 0x40
                    {   
                        if (isAuthenticatedForGPS)
                        {  groupBox3.Visible = true;
                           // With GPS authentication the group is enabled, so the user can change
                           // the loaded setting.
                           groupBox3.Enabled = true; 
                           labelContinousGps.Visible = true;
                            checkBoxContinousGPSMode.Visible = true;
                            checkBoxContinousGPSMode.Checked=true;
                        }
                        else
                        {                                            

						// Without GPS authentication a warning box is shown during the load, and
						// the group is shown but disabled. The file's setting stays visible but
						// cannot be changed from the form.
						System.Windows.Forms.MessageBox.Show("Configuration file has continuous GPS mode ON. To enable/disable enter the activation code for continuous GPS configuration under tools. ", "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        groupBox3.Visible = true;
                        groupBox3.Enabled = false ;
                        labelContinousGps.Visible = true; 
                        checkBoxContinousGPSMode.Visible = true;
                        checkBoxContinousGPSMode.Checked=true;
                    
                                               
                        }
                    }
                    else
                    {
                        // When bit 6 is clear and there is no GPS authentication, nothing here is
                        // touched, so the group keeps whatever visibility it had before this load.
                        if (isAuthenticatedForGPS)
                        {  groupBox3.Visible = true;
                            groupBox3.Enabled = true;
                           labelContinousGps.Visible = true; 
                            checkBoxContinousGPSMode.Visible = true; 
                            checkBoxContinousGPSMode.Checked = false;
                        } 
                       
                        }

                    // These are bit positions inside smartOneSolarPowerOnOffParameter.Enabled, and
                    // index 0 is the least significant bit of that byte.
                    int pwrOnOff = 0;
                    int tags = 1;
                    int wetRadio1 = 2;
                    int wetRadio2 = 3;
                    int airFinder = 4;

                    // A BitArray built from a one-byte array has Length 8 and maps bit i of the
                    // byte to index i, least significant bit first. For example, Enabled = 21
                    // (0b0001_0101) makes indexes 0, 2 and 4 true. That checks power on/off,
                    // wetted input 1 and AirFinder, and clears the beacon box and the wetted input
                    // 2 radio.
                    BitArray bits = new BitArray(new byte[] { smartOneSolarPowerOnOffParameter.Enabled }); // See: SMARTONE-406 for an example of a
                                                                        // problem arrising from smartOneSolarPowerOnOffParameter.PowerOnOffEnable 
                                                                        // representing a byte instead of a bit.
                    
                    //By default, DRY_CONTACT settings are enabled.
                    dryContactRadioBoxInput2.Checked = true;
                    // Dry contact is selected first for both inputs. A clear wetted bit only sets
                    // that wetted radio's Checked to false, so the dry radio remains the selected
                    // one in each pair.
                    dryContactRadioButtonInput1.Checked = true;

                    // The loop walks all eight bits, but only indexes 0 through 4 are mapped to
                    // controls, so bits 5 to 7 have no effect.
                    for(int i = 0; i < bits.Length; i++)
                    {   if(i == pwrOnOff)
                            powerOnOffCheckbox.Checked = bits.Get(i);
                        // Bit 1 drives the beacon checkbox, which is set or cleared directly with
                        // no handler call.
                        if(i == tags)
                            checkBoxBeaconingEnabled.Checked = bits.Get(i);
                        // Bits 2 and 3 check the wetted radio for input 1 and input 2 when they
                        // are set.
                        if(i == wetRadio1)
                            wettedContactRadioButtonInput1.Checked = bits.Get(i);
                        if (i == wetRadio2)
                            wettedContactRadioButtonInput2.Checked = bits.Get(i);
                        if (i == airFinder)
                        {   bool airFlag = bits.Get(i);

                            // If the AirFinder bit is set in a file loaded without authentication,
                            // the box is made visible but disabled, so the setting is shown and
                            // kept but cannot be toggled.
                            if (airFlag && !isAuthenticated)                            
                            {
                                checkboxAirFinder.Enabled = false;
                                checkboxAirFinder.Visible = true;
                                labelAirfinder.Visible = true; 
                            }

                            // The checked state follows the bit whatever the authentication state.
                            // When the bit is clear, the visibility and enabled state of the box
                            // are left unchanged.
                            checkboxAirFinder.Checked = airFlag;
                        }
                    }
                        
                        

                    // Unlike the earlier check, this sets the box for every Enabled value, so any
                    // value other than 1 leaves it unchecked, and its handler is not run.
                    if (smartOneSolarSpeedAndHeadingParameter.Enabled == 1)
                        speedAndHeadingCheckbox.Checked = true;
                    else
                        speedAndHeadingCheckbox.Checked = false;

                    //intervalMessageRadioButton.Checked should be immediately followed by
                    //intervalMessageRadioButton_CheckedChanged.
                    if ((geminiOperationalConfigParameters.Channel_Interval & 128) == 0) //0x80 = first interval block is used
                    {   intervalMessageRadioButton.Checked = true; //The following triggers have been tested as functional:
                                                                   //"Simple" 
                                                                   //"Time of Day"
                                                                   //"Comprehensive" = 0 on cLSOS load
                                                                   //"Reset from Default"  
                        intervalMessageRadioButton_CheckedChanged(this, System.EventArgs.Empty);
                        // With bit 7 of Channel_Interval clear, a single repeating interval is
                        // used. The radio handler lays out its page, then clearButton_Click
                        // empties the entry controls before the interval is entered through the
                        // same set-then-add steps a user would follow.
                        clearButton_Click(this, System.EventArgs.Empty);
                        // An Interval1 of 0 adds nothing, so the interval list stays empty after
                        // the clear.
                        if(geminiOperationalConfigParameters.Interval1 != 0)
                        {   daysNUD.Value = Math.Floor(Convert.ToDecimal(geminiOperationalConfigParameters.Interval1 / 24 / 60));
                            // Interval1 is a count of minutes, split into days, hours and minutes.
                            // For example, 1500 gives floor(1500/1440) = 1 day,
                            // floor((1500-1440)/60) = 1 hour and 1500-1440-60 = 0 minutes. This
                            // line and the next read daysNUD.Value and hoursNUD.Value back, so the
                            // days line must run first.
                            hoursNUD.Value = Math.Floor((geminiOperationalConfigParameters.Interval1 - daysNUD.Value * 24 * 60) / 60);
                            minsNUD.Value = Math.Floor(geminiOperationalConfigParameters.Interval1 - daysNUD.Value * 24 * 60 - hoursNUD.Value * 60);

                            //Calling addButton_Click will reset the clearButton_Click triggered
                            //by invoking the TRACKING Mode MineControl1.
                            addButton_Click(this, System.EventArgs.Empty); //Probably should have it's own method since this 
                                                                                //doesn't load the Channel_Interval at all.

                        }
                    }
                    else
                    {   UpdateFromDevice=true;//this flag is set so when clear button is being clicked it shouldnt set advanced flags to false.
                        // Bit 7 set selects time-of-day messaging. The radio is checked only if it
                        // is not already checked, and UpdateFromDevice stays true only across this
                        // step and the TimeOfDay_CB step that follows.
                        if(!timesOfDayMessageRadioButton.Checked)
                        {    timesOfDayMessageRadioButton.Checked = true;
                        }

                        //This flag enables us to avoid initializing some variables to 0 in this method that are
                        //currently already initialized to 0.
                        
                        if(geminiAccumCountParameters.MessageTypeToD01 > 0 ||
                           geminiAccumCountParameters.MessageTypeToD23 > 0 ||
                           geminiAccumCountParameters.MessageTypeToD45 > 0 ||
                           geminiAccumCountParameters.MessageTypeToD67 > 0 ||
                           geminiAccumCountParameters.MessageTypeToD89 > 0 ||
                           geminiAccumCountParameters.MessageTypeToD1011 > 0)
                        {   TimeOfDay_CB.Checked = true;
                        }
                        // TimeOfDay_CB is ticked when any of the six message-type bytes is
                        // nonzero, and it is never cleared in this method. The general messaging
                        // section at the end reads it again. The flag is lowered before the
                        // clearButton_Click below.
                        UpdateFromDevice = false;

                        // A stored value equal to CONST_Int.MINUTE_DAY is treated as 0 before
                        // conversion, so a slot at a full day and a slot at zero load the same
                        // way.
                        if(geminiOperationalConfigParameters.Interval1 == CONST_Int.MINUTE_DAY)
                            geminiOperationalConfigParameters.Interval1 = 0;
                        // GMT_Calc2 takes the field by reference. Whatever it writes back is
                        // stored in the parameter itself and is the value that the days, hours and
                        // minutes split below uses.
                        GMT_Calc2(ref geminiOperationalConfigParameters.Interval1);

                        // This clear empties the entry controls before the slots are added one by
                        // one.
                        clearButton_Click(this, System.EventArgs.Empty);

                        // Slot 1 is always added, even when its value is 0. Slots 2 to 12 are
                        // skipped entirely when zero.
                        daysNUD.Value = Math.Floor(Convert.ToDecimal(geminiOperationalConfigParameters.Interval1 / 24 / 60));
                        hoursNUD.Value = Math.Floor((geminiOperationalConfigParameters.Interval1 - daysNUD.Value * 24 * 60) / 60);
                        minsNUD.Value = Math.Floor(geminiOperationalConfigParameters.Interval1 - daysNUD.Value * 24 * 60 - hoursNUD.Value * 60);
                        
                     
                        // Each pair of slots shares one message-type byte: the low nibble (mask
                        // 15) belongs to the odd slot and the high nibble (mask 240) to the even
                        // one. Any nonzero nibble selects accumulation, and a zero nibble selects
                        // location. For example, MessageTypeToD01 = 0x10 gives location for slot 1
                        // and accumulation for slot 2.
                        if((geminiAccumCountParameters.MessageTypeToD01 & 15) > 0) //15 = 0xF
                            accumulationRB.Checked = true;
                        else
                            locationRadioButton.Checked = true;

                        // Each slot is loaded by setting the three NUDs and the message radio and
                        // then calling addButton_Click, as a user entering the slot and pressing
                        // add would. Slots 2 to 12 repeat this same order.
                        addButton_Click(this, System.EventArgs.Empty);

                        

                        // Slots 2 to 12 repeat the slot 1 steps with their own field. A slot
                        // holding exactly MINUTE_DAY is still loaded, as 0 passed through
                        // GMT_Calc2.
                        if(geminiOperationalConfigParameters.Interval2 != 0)
                        {   if(geminiOperationalConfigParameters.Interval2 == CONST_Int.MINUTE_DAY)
                                geminiOperationalConfigParameters.Interval2 = 0;
                            GMT_Calc2(ref geminiOperationalConfigParameters.Interval2);

                            // Writes into the same days, hours and minutes NUDs as slot 1,
                            // overwriting the values left by the previous slot.
                            daysNUD.Value = Math.Floor(Convert.ToDecimal(geminiOperationalConfigParameters.Interval2 / 24 / 60));
                            hoursNUD.Value = Math.Floor((geminiOperationalConfigParameters.Interval2 - daysNUD.Value * 24 * 60) / 60);
                            minsNUD.Value = Math.Floor(geminiOperationalConfigParameters.Interval2 - daysNUD.Value * 24 * 60 - hoursNUD.Value * 60);
                            
                           
                            // Slot 2 reads the high nibble of MessageTypeToD01.
                            if((geminiAccumCountParameters.MessageTypeToD01 & 240) > 0) //240 = 0xF0
                                accumulationRB.Checked = true;
                            else
                                locationRadioButton.Checked = true;

                            addButton_Click(this, System.EventArgs.Empty);
                        }


                        if(geminiOperationalConfigParameters.Interval3 != 0)
                        {   if(geminiOperationalConfigParameters.Interval3 == CONST_Int.MINUTE_DAY)
                                geminiOperationalConfigParameters.Interval3 = 0;
                            GMT_Calc2(ref geminiOperationalConfigParameters.Interval3);

                            daysNUD.Value = Math.Floor(Convert.ToDecimal(geminiOperationalConfigParameters.Interval3 / 24 / 60));
                            hoursNUD.Value = Math.Floor((geminiOperationalConfigParameters.Interval3 - daysNUD.Value * 24 * 60) / 60);
                            minsNUD.Value = Math.Floor(geminiOperationalConfigParameters.Interval3 - daysNUD.Value * 24 * 60 - hoursNUD.Value * 60);

                           

                            // Slots 3 and 4 read MessageTypeToD23, first the low nibble and then
                            // the high nibble.
                            if((geminiAccumCountParameters.MessageTypeToD23 & 15) > 0) //15 = 0xF
                                accumulationRB.Checked = true;
                            else
                                locationRadioButton.Checked = true;

                            addButton_Click(this, System.EventArgs.Empty);
                        }


                        if(geminiOperationalConfigParameters.Interval4 != 0)
                        {   if(geminiOperationalConfigParameters.Interval4 == CONST_Int.MINUTE_DAY)
                                geminiOperationalConfigParameters.Interval4 = 0;
                            GMT_Calc2(ref geminiOperationalConfigParameters.Interval4);

                            daysNUD.Value = Math.Floor(Convert.ToDecimal(geminiOperationalConfigParameters.Interval4 / 24 / 60));
                            hoursNUD.Value = Math.Floor((geminiOperationalConfigParameters.Interval4 - daysNUD.Value * 24 * 60) / 60);
                            minsNUD.Value = Math.Floor(geminiOperationalConfigParameters.Interval4 - daysNUD.Value * 24 * 60 - hoursNUD.Value * 60);

                         

                            if((geminiAccumCountParameters.MessageTypeToD23 & 240) > 0) //240 = 0xF0
                                accumulationRB.Checked = true;
                            else
                                locationRadioButton.Checked = true;

                            addButton_Click(this, System.EventArgs.Empty);
                        }


                        if(geminiOperationalConfigParameters.Interval5 != 0)
                        {   if(geminiOperationalConfigParameters.Interval5 == CONST_Int.MINUTE_DAY)
                                geminiOperationalConfigParameters.Interval5 = 0;
                            GMT_Calc2(ref geminiOperationalConfigParameters.Interval5);

                            daysNUD.Value = Math.Floor(Convert.ToDecimal(geminiOperationalConfigParameters.Interval5 / 24 / 60));
                            hoursNUD.Value = Math.Floor((geminiOperationalConfigParameters.Interval5 - daysNUD.Value * 24 * 60) / 60);
                            minsNUD.Value = Math.Floor(geminiOperationalConfigParameters.Interval5 - daysNUD.Value * 24 * 60 - hoursNUD.Value * 60);

                            

                            // Slots 5 and 6 use the two nibbles of MessageTypeToD45.
                            if((geminiAccumCountParameters.MessageTypeToD45 & 15) > 0) //15 = 0xF
                                accumulationRB.Checked = true;
                            else
                                locationRadioButton.Checked = true;

                            addButton_Click(this, System.EventArgs.Empty);
                        }


                        if(geminiOperationalConfigParameters.Interval6 != 0)
                        {   if(geminiOperationalConfigParameters.Interval6 == CONST_Int.MINUTE_DAY)
                                geminiOperationalConfigParameters.Interval6 = 0;
                            GMT_Calc2(ref geminiOperationalConfigParameters.Interval6);

                            daysNUD.Value = Math.Floor(Convert.ToDecimal(geminiOperationalConfigParameters.Interval6 / 24 / 60));
                            hoursNUD.Value = Math.Floor((geminiOperationalConfigParameters.Interval6 - daysNUD.Value * 24 * 60) / 60);
                            minsNUD.Value = Math.Floor(geminiOperationalConfigParameters.Interval6 - daysNUD.Value * 24 * 60 - hoursNUD.Value * 60);

                           

                            if((geminiAccumCountParameters.MessageTypeToD45 & 240) > 0) //240 = 0xF0
                                accumulationRB.Checked = true;
                            else
                                locationRadioButton.Checked = true;

                            addButton_Click(this, System.EventArgs.Empty);
                        }


                        if(geminiOperationalConfigParameters.Interval7 != 0)
                        {   if(geminiOperationalConfigParameters.Interval7 == CONST_Int.MINUTE_DAY)
                                geminiOperationalConfigParameters.Interval7 = 0;
                            GMT_Calc2(ref geminiOperationalConfigParameters.Interval7);

                            daysNUD.Value = Math.Floor(Convert.ToDecimal(geminiOperationalConfigParameters.Interval7 / 24 / 60));
                            hoursNUD.Value = Math.Floor((geminiOperationalConfigParameters.Interval7 - daysNUD.Value * 24 * 60) / 60);
                            minsNUD.Value = Math.Floor(geminiOperationalConfigParameters.Interval7 - daysNUD.Value * 24 * 60 - hoursNUD.Value * 60);

                            

                            // Slots 7 and 8 use the two nibbles of MessageTypeToD67.
                            if((geminiAccumCountParameters.MessageTypeToD67 & 15) > 0) //15 = 0xF
                                accumulationRB.Checked = true;
                            else
                                locationRadioButton.Checked = true;

                            addButton_Click(this, System.EventArgs.Empty);
                        }


                        if(geminiOperationalConfigParameters.Interval8 != 0)
                        {   if(geminiOperationalConfigParameters.Interval8 == CONST_Int.MINUTE_DAY)
                                geminiOperationalConfigParameters.Interval8 = 0;
                            GMT_Calc2(ref geminiOperationalConfigParameters.Interval8);

                            daysNUD.Value = Math.Floor(Convert.ToDecimal(geminiOperationalConfigParameters.Interval8 / 24 / 60));
                            hoursNUD.Value = Math.Floor((geminiOperationalConfigParameters.Interval8 - daysNUD.Value * 24 * 60) / 60);
                            minsNUD.Value = Math.Floor(geminiOperationalConfigParameters.Interval8 - daysNUD.Value * 24 * 60 - hoursNUD.Value * 60);

                            

                            if((geminiAccumCountParameters.MessageTypeToD67 & 240) > 0) //240 = 0xF0
                                accumulationRB.Checked = true;
                            else
                                locationRadioButton.Checked = true;

                            addButton_Click(this, System.EventArgs.Empty);
                        }


                        if(geminiOperationalConfigParameters.Interval9 != 0)
                        {   if(geminiOperationalConfigParameters.Interval9 == CONST_Int.MINUTE_DAY)
                                geminiOperationalConfigParameters.Interval9 = 0;
                            GMT_Calc2(ref geminiOperationalConfigParameters.Interval9);

                            daysNUD.Value = Math.Floor(Convert.ToDecimal(geminiOperationalConfigParameters.Interval9 / 24 / 60));
                            hoursNUD.Value = Math.Floor((geminiOperationalConfigParameters.Interval9 - daysNUD.Value * 24 * 60) / 60);
                            minsNUD.Value = Math.Floor(geminiOperationalConfigParameters.Interval9 - daysNUD.Value * 24 * 60 - hoursNUD.Value * 60);

                            

                            // Slots 9 and 10 use the two nibbles of MessageTypeToD89.
                            if((geminiAccumCountParameters.MessageTypeToD89 & 15) > 0) //15 = 0xF
                                accumulationRB.Checked = true;
                            else
                                locationRadioButton.Checked = true;

                            addButton_Click(this, System.EventArgs.Empty);
                        }


                        if(geminiOperationalConfigParameters.Interval10 != 0)
                        {   if(geminiOperationalConfigParameters.Interval10 == CONST_Int.MINUTE_DAY)
                                geminiOperationalConfigParameters.Interval10 = 0;
                            GMT_Calc2(ref geminiOperationalConfigParameters.Interval10);

                            daysNUD.Value = Math.Floor(Convert.ToDecimal(geminiOperationalConfigParameters.Interval10 / 24 / 60));
                            hoursNUD.Value = Math.Floor((geminiOperationalConfigParameters.Interval10 - daysNUD.Value * 24 * 60) / 60);
                            minsNUD.Value = Math.Floor(geminiOperationalConfigParameters.Interval10 - daysNUD.Value * 24 * 60 - hoursNUD.Value * 60);

                            

                            if((geminiAccumCountParameters.MessageTypeToD89 & 240) > 0) //240 = 0xF0
                                accumulationRB.Checked = true;
                            else
                                locationRadioButton.Checked = true;

                            addButton_Click(this, System.EventArgs.Empty);
                        }


                        if(geminiOperationalConfigParameters.Interval11 != 0)
                        {   if(geminiOperationalConfigParameters.Interval11 == CONST_Int.MINUTE_DAY)
                                geminiOperationalConfigParameters.Interval11 = 0;
                            GMT_Calc2(ref geminiOperationalConfigParameters.Interval11);

                            daysNUD.Value = Math.Floor(Convert.ToDecimal(geminiOperationalConfigParameters.Interval11 / 24 / 60));
                            hoursNUD.Value = Math.Floor((geminiOperationalConfigParameters.Interval11 - daysNUD.Value * 24 * 60) / 60);
                            minsNUD.Value = Math.Floor(geminiOperationalConfigParameters.Interval11 - daysNUD.Value * 24 * 60 - hoursNUD.Value * 60);

                           

                            // Slots 11 and 12 use the two nibbles of MessageTypeToD1011, the last
                            // pair that is loaded.
                            if((geminiAccumCountParameters.MessageTypeToD1011 & 15) > 0) //15 = 0xF
                                accumulationRB.Checked = true;
                            else
                                locationRadioButton.Checked = true;

                            addButton_Click(this, System.EventArgs.Empty);
                        }


                        if(geminiOperationalConfigParameters.Interval12 != 0)
                        {   if(geminiOperationalConfigParameters.Interval12 == CONST_Int.MINUTE_DAY)
                                geminiOperationalConfigParameters.Interval12 = 0;
                            GMT_Calc2(ref geminiOperationalConfigParameters.Interval12);

                            daysNUD.Value = Math.Floor(Convert.ToDecimal(geminiOperationalConfigParameters.Interval12 / 24 / 60));
                            hoursNUD.Value = Math.Floor((geminiOperationalConfigParameters.Interval12 - daysNUD.Value * 24 * 60) / 60);
                            minsNUD.Value = Math.Floor(geminiOperationalConfigParameters.Interval12 - daysNUD.Value * 24 * 60 - hoursNUD.Value * 60);

                           

                            if((geminiAccumCountParameters.MessageTypeToD1011 & 240) > 0) //240 = 0xF0
                                accumulationRB.Checked = true;
                            else
                                locationRadioButton.Checked = true;

                            addButton_Click(this, System.EventArgs.Empty);
                        }

                        
                    }


                    //Load our MANAGE_MSG boxes
                    //Note: Unlike V3.7.0, V3.8 loads our MANAGE_MSG boxes with different
                    //      numbers of numeric up downs. As a result, we need to have different
                    //      IF blocks based on the number of numeric updown settings than we
                    //      we have in V3.7.0.

                   

                    if(geminiMotionCOLParameters.InMotionInterval != 0)
                    {   if((geminiOperationalConfigParameters.Channel_Interval & 128) == 0) //0x80 = first interval block is used
                        {   if((geminiMotionCOLParameters.InMotionInterval <= geminiOperationalConfigParameters.Interval1 &&
                                geminiOperationalConfigParameters.Interval1 >= 35) ||
                               (geminiOperationalConfigParameters.Interval1 < 35))
                            {   inMotionIntervalDaysNUD.Value = Math.Floor(Convert.ToDecimal(geminiMotionCOLParameters.InMotionInterval / 24 / 60));
                                // In single-interval mode, InMotionInterval is shown as stored
                                // when it does not exceed an Interval1 of at least 35, or whenever
                                // Interval1 is below 35. For example, InMotionInterval 90 with
                                // Interval1 30 loads 90, shown as 0 d 1 h 30 m.
                                inMotionIntervalHoursNUD.Value = Math.Floor((geminiMotionCOLParameters.InMotionInterval - inMotionIntervalDaysNUD.Value * 24 * 60) / 60);
                                inMotionIntervalMinsNUD.Value = Math.Floor(geminiMotionCOLParameters.InMotionInterval - inMotionIntervalDaysNUD.Value * 24 * 60 - inMotionIntervalHoursNUD.Value * 60);
                            }
                            else //The following situation should NOT occur!
                            {   inMotionIntervalDaysNUD.Value = Math.Floor(Convert.ToDecimal(geminiOperationalConfigParameters.Interval1 / 24 / 60));
                                // Otherwise the in-motion NUDs take Interval1 instead. For
                                // example, InMotionInterval 90 with Interval1 60 loads 60, shown
                                // as 0 d 1 h 0 m.
                                inMotionIntervalHoursNUD.Value = Math.Floor((geminiOperationalConfigParameters.Interval1 - inMotionIntervalDaysNUD.Value * 24 * 60) / 60);
                                inMotionIntervalMinsNUD.Value = Math.Floor(geminiOperationalConfigParameters.Interval1 - inMotionIntervalDaysNUD.Value * 24 * 60 - inMotionIntervalHoursNUD.Value * 60);
                            }
                        }
                        else
                        {   /*The InMotionInterval is being loaded from the Advanced Interval 1.*/
                            // In time-of-day mode, InMotionInterval is loaded as stored, with no
                            // comparison against the slots.
                            inMotionIntervalDaysNUD.Value = Math.Floor(Convert.ToDecimal(geminiMotionCOLParameters.InMotionInterval / 24 / 60));
                            inMotionIntervalHoursNUD.Value = Math.Floor((geminiMotionCOLParameters.InMotionInterval - inMotionIntervalDaysNUD.Value * 24 * 60) / 60);
                            inMotionIntervalMinsNUD.Value = Math.Floor(geminiMotionCOLParameters.InMotionInterval - inMotionIntervalDaysNUD.Value * 24 * 60 - inMotionIntervalHoursNUD.Value * 60);
                        }
                    }
                }
                else if((geminiMotionCOLParameters.MotionBitFlags & 3) == 1 || (smartOneCMotionCOLParameters.MotionBitFlagsC & 3) == 1)
                {   changeOfLocationModeRadioButton.Checked = true;
                    // Low bits equal to 1 in either byte, with neither byte at 0, choose
                    // change-of-location mode. Its detail controls are filled in the shared block
                    // further down.
                    changeOfLocationModeRadioButton_Click(this, System.EventArgs.Empty);

                    
                }
                else if((geminiMotionCOLParameters.MotionBitFlags & 3) == 2 || (geminiMotionCOLParameters.MotionBitFlags & 3) == 3 ||
                        (smartOneCMotionCOLParameters.MotionBitFlagsC & 3) == 2 || (smartOneCMotionCOLParameters.MotionBitFlagsC & 3) == 3)
                {   relocationModeRadioButton.Checked = true;
                    // Low-bit values of 2 or 3 choose relocation mode. A 2 leaves the at-rest
                    // message unchecked and a 3 checks it, and if the two bytes disagree, a 2 in
                    // either byte clears the box.
                    relocationModeRadioButton_Click(this, System.EventArgs.Empty);

                    if ((geminiMotionCOLParameters.MotionBitFlags & 3) == 2 ||
                        (smartOneCMotionCOLParameters.MotionBitFlagsC & 3) == 2) //COL/AtRest
                        relocationAtRestMessageCheckBox.Checked = false;   //means they mean NO reportagainstatrest
                    else
                        relocationAtRestMessageCheckBox.Checked = true; // COL Non-detect
                }



                // This block runs whenever the low two bits of either flag byte are nonzero. That
                // includes the tracking case where only one byte is 0, so values set in the
                // tracking section can be overwritten here. The block fills the square-size and
                // COL interval controls used by both change-of-location and relocation.
                if((geminiMotionCOLParameters.MotionBitFlags & 3) == 1 || (geminiMotionCOLParameters.MotionBitFlags & 3) == 2 ||
                   (geminiMotionCOLParameters.MotionBitFlags & 3) == 3 || 
                   (smartOneCMotionCOLParameters.MotionBitFlagsC & 3) == 1 || (smartOneCMotionCOLParameters.MotionBitFlagsC & 3) == 2 ||
                   (smartOneCMotionCOLParameters.MotionBitFlagsC & 3) == 3)
                {   //NOTE: For this to w/in nonDetectCOL pages to work properly, we MUST turn off
                    //      the button interrupts. Otherwise, when we change insideSquareDistanceNUD
                    //      will be changed to 0 by the userControl, which will set the insideCOLInterval
                    //      to not be loaded. 

                    //Everytime we load from the device we will set the insideSquareDistanceComboBox
                    //to meters. Currently, there is no way to check if the customer loaded a configuration
                    //file with meters. This lost data issue is outside our scope for this ticket.
                    //Hopefully the conversion back into meters from feet by a rather unsophisticated
                    //series of methods won't yield any rounding errors. 
                    turnOFFButtonInterrupts(); //Don't remove this before checking the insidesquareDistanceNUD on line 7806

                    // Index 0 of the unit combo is selected before COLSquareSize is written into
                    // the NUD, and both happen while button interrupts are off.
                    insideSquareDistanceComboBox.SelectedIndex = 0;
                    insideSquareDistanceNUD.Value = Convert.ToDecimal(geminiMotionCOLParameters.COLSquareSize);
                    

                    // A nonzero InCOLSOLVInterval enables the inside-COL interval and is split
                    // into days, hours and minutes. Zero only clears the checkbox and leaves those
                    // NUDs as they were.
                    if(geminiMotionCOLParameters.InCOLSOLVInterval != 0)
                    {   insideCOLIntervalEnabledCheckBox.Checked = true;
                        intervalInsideCOLDaysNUD.Value = Math.Floor(Convert.ToDecimal(geminiMotionCOLParameters.InCOLSOLVInterval / 24 / 60));
                        // Same split as the other intervals: 45 minutes gives 0 d 0 h 45 m.
                        intervalInsideCOLHoursNUD.Value = Math.Floor((geminiMotionCOLParameters.InCOLSOLVInterval - intervalInsideCOLDaysNUD.Value * 24 * 60) / 60);
                        intervalInsideCOLMinsNUD.Value = Math.Floor(geminiMotionCOLParameters.InCOLSOLVInterval - intervalInsideCOLDaysNUD.Value * 24 * 60 - intervalInsideCOLHoursNUD.Value * 60);
                    }
                    else
                    {   insideCOLIntervalEnabledCheckBox.Checked = false;
                    }

                    // In these modes Interval1 also serves as the outside-COL at-rest interval,
                    // and a value of 0 disables it. For example, 2880 minutes shows as 2 d 0 h 0
                    // m.
                    if(geminiOperationalConfigParameters.Interval1 == 0)
                    {   outsideCOLAtRestIntervalCheckBox.Checked = false;
                    }
                    else
                    {   outsideCOLAtRestIntervalCheckBox.Checked = true;                                   
                        intervalOutsideCOLAtRestDaysNUD.Value = Math.Floor(Convert.ToDecimal(geminiOperationalConfigParameters.Interval1 / 24 / 60));
                        intervalOutsideCOLAtRestHoursNUD.Value = Math.Floor((geminiOperationalConfigParameters.Interval1 - intervalOutsideCOLAtRestDaysNUD.Value * 24 * 60) / 60);
                        intervalOutsideCOLAtRestMinsNUD.Value = Math.Floor(geminiOperationalConfigParameters.Interval1 - intervalOutsideCOLAtRestDaysNUD.Value * 24 * 60 - intervalOutsideCOLAtRestHoursNUD.Value * 60);

                       
                    }

                    // The SmartOne C result is written to the general log together with the ESN.
                    bool isVersionSmartOneC = isSmartOneC(myESNVariable);
                    logWrite.generalLogWriting("1784 my Esn " + myESNVariable +"_isSmartOneC " +isVersionSmartOneC);
                    // Motion values use the same mask-and-divide as in tracking mode, giving bits
                    // 2 to 6 of each flag byte as a 0 to 31 string. No SmartOne C override is
                    // applied in this block.
                    myGemFormS1CMotion = Convert.ToString((smartOneCMotionCOLParameters.MotionBitFlagsC & 124) / 4); //motion
                    myGemFormVibSensorMotion = Convert.ToString((geminiMotionCOLParameters.MotionBitFlags & 124) / 4);
                    myGemFormVibSensorMotion = Convert.ToString((geminiMotionCOLParameters.MotionBitFlags & 124) / 4);

                   
                    //The following block of code compliments the code of the setting hysteresisValue (above).
                    if ((geminiOperationalConfigParameters.Channel_Interval & 64) == 64) //64 == 0x40
                    {
                        // Continuous GPS is handled here with the same rules as in tracking mode,
                        // keyed on bit 6 of Channel_Interval and on isAuthenticatedForGPS.
                        if (isAuthenticatedForGPS)
                        {   groupBox3.Visible = true;
                            groupBox3.Enabled = true;
                            labelContinousGps.Visible = true;
                            checkBoxContinousGPSMode.Visible = true;
                            checkBoxContinousGPSMode.Checked = true;
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("Configuration file has continuous GPS mode ON. To enable/disable enter the activation code for continuous GPS configuration under tools. ", "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            groupBox3.Visible = true;
                            groupBox3.Enabled = false;
                            labelContinousGps.Visible = true;
                            checkBoxContinousGPSMode.Visible = true;
                            checkBoxContinousGPSMode.Checked = true;
                        }

                    }
                    else
                    {
                        if (isAuthenticatedForGPS)
                        {   groupBox3.Visible = true;
                            groupBox3.Enabled = true;
                            labelContinousGps.Visible = true;
                            checkBoxContinousGPSMode.Visible = true;
                            checkBoxContinousGPSMode.Checked = false;
                        }

                    }


                    // Attack, Decay and the combined thresholds are loaded the same way as in the
                    // with-motion tracking path, as Int + Dec/10. For example, 3 and 0 give 3.0.
                    myGemFormS1CMotion = Convert.ToString((smartOneCMotionCOLParameters.MotionBitFlagsC & 124) / 4); //motion
                    myGemFormVibMotion = Convert.ToDecimal(geminiMotionCOLParameters.Attack);
                    myGemFormLackingVibMotion = Convert.ToDecimal(geminiMotionCOLParameters.Decay);

                    myGemFormOneAxis = Convert.ToDecimal(smartOneCAccelerometerParameters.OneAxisInt + 0.1 * smartOneCAccelerometerParameters.OneAxisDec);
                    myGemFormTwoAxes = Convert.ToDecimal(smartOneCAccelerometerParameters.TwoAxesInt + 0.1 * smartOneCAccelerometerParameters.TwoAxesDec);

                    // Here the parts go through Convert.ToByte, so a part outside 0..255 throws
                    // OverflowException, and the catch at the end stops the rest of the load.
                    myGemFormOneAxisInt = Convert.ToByte(smartOneCAccelerometerParameters.OneAxisInt);
                    myGemFormOneAxisDec = Convert.ToByte(smartOneCAccelerometerParameters.OneAxisDec);
                    myGemFormTwoAxesInt = Convert.ToByte(smartOneCAccelerometerParameters.TwoAxesInt);
                    myGemFormTwoAxesDec = Convert.ToByte(smartOneCAccelerometerParameters.TwoAxesDec);

                    // InCOLSOVInterval fills the COL determination NUDs, and InMotionInterval
                    // fills the outside-COL in-motion NUDs. Neither is checked for zero, so a 0
                    // shows as 0 d 0 h 0 m.
                    COLDeterminationIntervalDaysNUD.Value = Math.Floor(Convert.ToDecimal(geminiMotionCOLParameters.InCOLSOVInterval / 24 / 60));
                    COLDeterminationIntervalHoursNUD.Value = Math.Floor((geminiMotionCOLParameters.InCOLSOVInterval - COLDeterminationIntervalDaysNUD.Value * 24 * 60) / 60);
                    COLDeterminationIntervalMinsNUD.Value = Math.Floor(geminiMotionCOLParameters.InCOLSOVInterval - COLDeterminationIntervalDaysNUD.Value * 24 * 60 - COLDeterminationIntervalHoursNUD.Value * 60);

                    intervalOutsideCOLInMotionDaysNUD.Value = Math.Floor(Convert.ToDecimal(geminiMotionCOLParameters.InMotionInterval / 24 / 60));
                    intervalOutsideCOLInMotionHoursNUD.Value = Math.Floor((geminiMotionCOLParameters.InMotionInterval - intervalOutsideCOLInMotionDaysNUD.Value * 24 * 60) / 60);
                    intervalOutsideCOLInMotionMinsNUD.Value = Math.Floor(geminiMotionCOLParameters.InMotionInterval - intervalOutsideCOLInMotionDaysNUD.Value * 24 * 60 - intervalOutsideCOLInMotionHoursNUD.Value * 60);

                    //Make these sections appear to function together while keeping as much functionality as 
                    //possible from the V3.7.0 code.
                    turnONButtonInterrupts(); //NOTE: Our NumericUpDowns get turned off with the turnOFFButtonInterrupts()
                    // Interrupts are turned back on before the NUD handler is called directly, so
                    // the handler runs on the freshly loaded values. Thread.Sleep then pauses the
                    // calling thread for 100 ms before the input sections start.
                    intervalOutsideCOLInMotion_NUD(this, System.EventArgs.Empty); //The method is delegated to this.
                    System.Threading.Thread.Sleep(100);
                    
                }






                //Make these sections appear to function together while keeping as much functionality as 
                //possible from the V3.7.0 code.                
                if((geminiOperationalConfigParameters.Input1Setup & 3) != 0 ||
                   (geminiOperationalConfigParameters.Input1Setup & 64) > 0 ||
                   (geminiOperationalConfigParameters.Input1Setup & 8) > 0 ||
                   (geminiOperationalConfigParameters.Input1Setup & 32) > 0)
                {   if((geminiOperationalConfigParameters.Input1Setup & 3) > 0) //3 = 0b0000_0011 = BOTH OPEN AND CLOSE
                    {   input1ChangeState_EnabledCheckBox.Checked = true;
                        //Demarkation between the input1EnabledCheckBox and the method for IsDefaultModeOpen
                        
                        //The following code doesn't map intuitively:
                        //.SelectedIndex = 1 -> Occursonchg
                        //.SelectedIndex = 0 -> Time Sale
                        if((geminiOperationalConfigParameters.Input1Setup & 4) > 0) //4 = 0b0000_0100 = ISDEFAULTOPEN
                            input1SendMessage_ComboBox.SelectedIndex = 1; 
                        else
                            input1SendMessage_ComboBox.SelectedIndex = 0;

                        // The input 1 section counts as active when bit 0, 1, 3, 5 or 6 of
                        // Input1Setup is set; bits 2, 4 and 7 alone send it to the else branch.
                        // Inside it, the two low bits pick the radio: 3 selects both, 2 selects
                        // opens and 1 selects closes.
                        if((geminiOperationalConfigParameters.Input1Setup & 3) == 3) //3 = 0b0000_0011 = BOTH OPEN AND CLOSE
                        {   input1BothRadioButton.Checked = true;
                            input1BothRadioButton_Click(this, System.EventArgs.Empty); //To emulate firing the CHANGED event
                        }
                        else if((geminiOperationalConfigParameters.Input1Setup & 3) == 2) //2 = 0b0000_0010 = OPEN
                        {   input1OpensRadioButton.Checked = true;
                            // The opens radio and the closes radio share one handler, which is
                            // called after whichever of them was checked.
                            input1OpensClosesRadioButton_Click(this, System.EventArgs.Empty); //To emulate firing the CHANGED event
                        }
                        else if((geminiOperationalConfigParameters.Input1Setup & 3) == 1) //1 = 0b0000_0001 = CLOSE
                        {   input1ClosesRadioButton.Checked = true;
                            input1OpensClosesRadioButton_Click(this, System.EventArgs.Empty); //To emulate firing the CHANGED event
                        }

                        //See clearButton_Click();
                        //Demarkation between the input1EnabledCheckBox and the method for IsDefaultModeOpen
                    }


                    if((geminiOperationalConfigParameters.Input1Setup & 64) > 0)//64 = 0b0100_0000 = STEXTENSION
                    {   input1Interval_EnabledCheckBox.Checked = true;
                        // ContactNotNormalInterval fills the shared inputInterval NUDs. Input 2
                        // and the vibration input load the same field into the same NUDs, so
                        // whichever of those sections runs last sets them. Bit 7 then picks the
                        // opened or closed radio.
                        inputIntervalDaysNUD.Value = Convert.ToDecimal(geminiOperationalConfigParameters.ContactNotNormalInterval / 24 / 60);
                        inputIntervalHoursNUD.Value = Math.Floor((geminiOperationalConfigParameters.ContactNotNormalInterval - inputIntervalDaysNUD.Value * 24 * 60) / 60);
                        inputIntervalMinsNUD.Value = Math.Floor(geminiOperationalConfigParameters.ContactNotNormalInterval - inputIntervalDaysNUD.Value * 24 * 60 - inputIntervalHoursNUD.Value * 60);

                        if((geminiOperationalConfigParameters.Input1Setup & 128) > 0) //128 = 0b1000_0000 = IsIntervalOpenedDetrmD
                            input1IntervalOpenedRadioButton.Checked = true;
                        else
                            input1IntervalClosedRadioButton.Checked = true;
                    }
                    else
                        input1Interval_EnabledCheckBox.Checked = false;


                    // Bit 3 enables accumulation and bit 5 enables counting. Both read bit 4 to
                    // choose the same opened/closed radio pair, so when both are set the pair is
                    // written twice with the same result.
                    if((geminiOperationalConfigParameters.Input1Setup & 8) > 0)//8 = 0b0000_1000 = ACCUMMD one
                    {   accumulateInput1CheckBox.Checked = true;
                        if((geminiOperationalConfigParameters.Input1Setup & 16) > 0) //16 = 0b0001_0000 = IsDetermOpenAccumHrsMD
                            accumulateCountInput1OpenedRadioButton.Checked = true;
                        else
                            accumulateCountInput1ClosedRadioButton.Checked = true;

                        // Contact1AccumModulo is divided by 6 for the hours NUD, so a stored 48
                        // shows as 8.
                        input1AccumHoursNUD.Value = Convert.ToDecimal(geminiAccumCountParameters.Contact1AccumModulo/6);
                    }
                    else
                        accumulateInput1CheckBox.Checked = false;

                    if((geminiOperationalConfigParameters.Input1Setup & 32) > 0)//32 = 0b0010_0000 = COUNTMD
                    {   countInput1CheckBox.Checked = true;

                        if((geminiOperationalConfigParameters.Input1Setup & 16) > 0) //16 = 0b0001_0000 = IsDetermOpenAccumHrsMD
                            accumulateCountInput1OpenedRadioButton.Checked = true;
                        else
                            accumulateCountInput1ClosedRadioButton.Checked = true;

                        // A count modulo of 255 is written back as 0 into the parameter itself
                        // before the NUD is loaded, so the stored value changes too.
                        if(geminiAccumCountParameters.Contact1CountModulo == 255) // 255 = Default value of OTA parameter + When it's loaded from the CFG file
                            geminiAccumCountParameters.Contact1CountModulo = 0;
                        // The NUD receives the possibly rewritten modulo, so a file holding 255
                        // shows 0 events.
                        input1CountEventsNUD.Value = Convert.ToDecimal(geminiAccumCountParameters.Contact1CountModulo);
                    }
                    else
                        countInput1CheckBox.Checked = false;



                    //Input1Setup related to Messaging Cadence for Input1
                    if((geminiOperationalConfigParameters.Input1Setup & 32) <= 0 && 
                       (geminiOperationalConfigParameters.Input1Setup & 8) <= 0)
                    {   accumCountMessageIntervalCheckBox.Checked = false;
                    }
                }
                else //Input1Setup is zeroed out
                {   input1ChangeState_EnabledCheckBox.Checked = false;
                    // When input 1 has no qualifying bits, its four checkboxes are cleared. Its
                    // send-message combo and radios keep their earlier state.
                    input1Interval_EnabledCheckBox.Checked = false;
                    accumulateInput1CheckBox.Checked = false;
                    countInput1CheckBox.Checked = false;
                }
                //End Make these sections appear to function together while keeping as much functionality as 
                //possible from the V3.7.0 code.                
                //End Input1Setup



                //Make these sections appear to function together while keeping as much functionality as 
                //possible from the V3.7.0 code.                
                if((geminiOperationalConfigParameters.Input2Setup & 3) != 0 ||
                   (geminiOperationalConfigParameters.Input2Setup & 64) > 0 ||
                   (geminiOperationalConfigParameters.Input2Setup & 8) > 0 ||
                   (geminiOperationalConfigParameters.Input2Setup & 32) > 0)
                {   if((geminiOperationalConfigParameters.Input2Setup & 3) > 0) //3 = 0b0000_0011 = BOTH OPEN AND CLOSE
                    {   input2ChangeState_EnabledCheckBox.Checked = true;

                        //The following code doesn't map intuitively:
                        //.SelectedIndex = 1 -> Occursonchg
                        //.SelectedIndex = 0 -> Time Sale
                        if((geminiOperationalConfigParameters.Input2Setup & 4) > 0) //4 = 0b0000_0100 = ISDEFAULTOPEN
                            input2SendMessage_ComboBox.SelectedIndex = 1; 
                        else
                            input2SendMessage_ComboBox.SelectedIndex = 0;

                        // Input 2 follows the input 1 layout bit for bit and uses its own
                        // controls, except for the shared inputInterval NUDs.
                        if((geminiOperationalConfigParameters.Input2Setup & 3) == 3) //3 = 0b0000_0011 = BOTH OPEN AND CLOSE
                        {   input2BothRadioButton.Checked = true;
                            input2BothRadioButton_Click(this, System.EventArgs.Empty); //To emulate firing the CHANGED event
                        }
                        else if((geminiOperationalConfigParameters.Input2Setup & 3) == 2) //2 = 0b0000_0010 = OPEN
                        {   input2OpensRadioButton.Checked = true;
                            // The opens and closes radios for input 2 also share one handler,
                            // which is called after the chosen radio is checked.
                            input2OpensClosesRadioButton_Click(this, System.EventArgs.Empty); //To emulate firing the CHANGED event
                        }
                        else if((geminiOperationalConfigParameters.Input2Setup & 3) == 1) //1 = 0b0000_0001 = CLOSE
                        {   input2ClosesRadioButton.Checked = true;
                            input2OpensClosesRadioButton_Click(this, System.EventArgs.Empty); //To emulate firing the CHANGED event
                        }
                    }


                    // Bit 6 of Input2Setup loads the same ContactNotNormalInterval into the same
                    // NUDs as input 1.
                    if((geminiOperationalConfigParameters.Input2Setup & 64) > 0) //64 = 0b0100_0000 = STEXTENSION
                    {   input2Interval_EnabledCheckBox.Checked = true;
                        inputIntervalDaysNUD.Value = Math.Floor(Convert.ToDecimal(geminiOperationalConfigParameters.ContactNotNormalInterval / 24 / 60));
                        inputIntervalHoursNUD.Value = Math.Floor((geminiOperationalConfigParameters.ContactNotNormalInterval - inputIntervalDaysNUD.Value * 24 * 60) / 60);
                        inputIntervalMinsNUD.Value = Math.Floor(geminiOperationalConfigParameters.ContactNotNormalInterval - inputIntervalDaysNUD.Value * 24 * 60 - inputIntervalHoursNUD.Value * 60);

                        if((geminiOperationalConfigParameters.Input2Setup & 128) > 0) //128 = 0b1000_0000 = IsIntervalOpenedDetrmD
                            input2IntervalOpenedRadioButton.Checked = true;
                        else
                            input2IntervalClosedRadioButton.Checked = true;
                    }
                    else
                        input2Interval_EnabledCheckBox.Checked = false;


                    if((geminiOperationalConfigParameters.Input2Setup & 8) > 0)//8 = 0b0000_1000 = ACCUMMD one
                    {   accumulateInput2CheckBox.Checked = true;
                        if((geminiOperationalConfigParameters.Input2Setup & 16) > 0) //16 = 0b0001_0000 = IsDetermOpenAccumHrsMD
                            accumulateCountInput2OpenedRadioButton.Checked = true;
                        else
                            accumulateCountInput2ClosedRadioButton.Checked = true;

                        // Contact2AccumModulo is divided by 6 in the same way as for input 1.
                        input2AccumHoursNUD.Value = Convert.ToDecimal(geminiAccumCountParameters.Contact2AccumModulo/6);
                    }
                    else
                        accumulateInput2CheckBox.Checked = false;

                    if((geminiOperationalConfigParameters.Input2Setup & 32) > 0)//32 = 0b0010_0000 = COUNTMD
                    {   countInput2CheckBox.Checked = true;

                        if((geminiOperationalConfigParameters.Input2Setup & 16) > 0) //16 = 0b0001_0000 = IsDetermOpenAccumHrsMD
                            accumulateCountInput2OpenedRadioButton.Checked = true;
                        else
                            accumulateCountInput2ClosedRadioButton.Checked = true;

                        // A count modulo of 255 is rewritten to 0 in the parameter, as for input
                        // 1.
                        if(geminiAccumCountParameters.Contact2CountModulo == 255) // 255 = Default value of OTA parameter + When it's loaded from the CFG file
                            geminiAccumCountParameters.Contact2CountModulo = 0;
                        input2CountEventsNUD.Value = Convert.ToDecimal(geminiAccumCountParameters.Contact2CountModulo);
                    }
                    else
                        countInput2CheckBox.Checked = false;
                   


                     //Input2Setup related to Messaging Cadence for Input2
                    if((geminiOperationalConfigParameters.Input2Setup & 32) <= 0 && 
                       (geminiOperationalConfigParameters.Input2Setup & 8) <= 0)
                    {   accumCountMessageIntervalCheckBox.Checked = false;
                    }
                }
                else //Input2Setup is zeroed out
                {   input2ChangeState_EnabledCheckBox.Checked = false;
                    // When input 2 has no qualifying bits, its four checkboxes are cleared. The
                    // shared accumCountMessageIntervalCheckBox can be cleared by input 1, input 2
                    // or vibration whenever that input has neither accumulation nor counting, and
                    // the general messaging section sets it again from AccumTXRate.
                    input2Interval_EnabledCheckBox.Checked = false;
                    accumulateInput2CheckBox.Checked = false;
                    countInput2CheckBox.Checked = false;
                }
                //Make these sections appear to function together while keeping as much functionality as 
                //possible from the V3.7.0 code.                
                //End Input2Setup




                //Make these sections appear to function together while keeping as much functionality as 
                //possible from the V3.7.0 code.                
                if((geminiAccumCountParameters.VibInputSetup & 3) != 0 ||
                   (geminiAccumCountParameters.VibInputSetup & 64) > 0 ||
                   (geminiAccumCountParameters.VibInputSetup & 8) > 0 ||
                   (geminiAccumCountParameters.VibInputSetup & 32) > 0)
                {   if((geminiAccumCountParameters.VibInputSetup & 3) > 0) //3 = 0b0000_0011 = BOTH ENTERS AND EXITS
                    {   vibChangeState_EnabledCheckBox.Checked = true;

                        //The following code doesn't map intuitively:
                        //.SelectedIndex = 1 -> Occursonchg
                        //.SelectedIndex = 0 -> Time Sale
                        if((geminiAccumCountParameters.VibInputSetup & 4) > 0) //4 = 0b0000_0100 = INCOL
                            vibSendMessage_ComboBox.SelectedIndex = 1; 
                        else
                            vibSendMessage_ComboBox.SelectedIndex = 0;

                        // The vibration input uses the same bit positions in VibInputSetup, with
                        // bit 2 selecting index 1 of its send-message combo.
                        if((geminiAccumCountParameters.VibInputSetup & 3) == 3) //3 = 0b0000_0011 = BOTH ENTERS AND EXITS
                        {   vibBothRadioButton.Checked = true;
                            vibBothRadioButton_Click(this, System.EventArgs.Empty); //To emulate firing the CHANGED event
                        }
                        else if((geminiAccumCountParameters.VibInputSetup & 3) == 2) //2 = 0b0000_0010 = ENTER
                        {   vibExitsRadioButton.Checked = true; //SMARTONE-350
                            // A value of 2 checks vibExitsRadioButton and a value of 1 checks
                            // vibEntersRadioButton. Both then run the shared enters/exits handler.
                            vibEntersExitsRadioButton_Click(this, System.EventArgs.Empty); //To emulate firing the CHANGED event
                        }
                        else if((geminiAccumCountParameters.VibInputSetup & 3) == 1) //1 = 0b0000_0001 = EXIT
                        {   vibEntersRadioButton.Checked = true; //SMARTONE-350 
                            vibEntersExitsRadioButton_Click(this, System.EventArgs.Empty); //To emulate firing the CHANGED event
                        }
                    }


                    // Bit 6 enables the vibration interval and again fills the inputInterval NUDs
                    // from ContactNotNormalInterval, not from a vibration field.
                    if((geminiAccumCountParameters.VibInputSetup & 64) > 0) //64 = 0b0100_0000 = VSTEXT
                    {   vibInterval_EnabledCheckBox.Checked = true;

                        inputIntervalDaysNUD.Value = Math.Floor(Convert.ToDecimal(geminiOperationalConfigParameters.ContactNotNormalInterval / 24 / 60));
                        inputIntervalHoursNUD.Value = Math.Floor((geminiOperationalConfigParameters.ContactNotNormalInterval - inputIntervalDaysNUD.Value * 24 * 60) / 60);
                        inputIntervalMinsNUD.Value = Math.Floor(geminiOperationalConfigParameters.ContactNotNormalInterval - inputIntervalDaysNUD.Value * 24 * 60 - inputIntervalHoursNUD.Value * 60);

                        // Bit 7 picks the SOLV interval radio, and otherwise the SOV one is
                        // checked.
                        if((geminiAccumCountParameters.VibInputSetup & 128) > 0) //128 = 0b1000_0000 = IscolTether
                            vibIntervalSOLVRadioButton.Checked = true;
                        else
                            vibIntervalSOVRadioButton.Checked = true;
                    }
                    else
                        vibInterval_EnabledCheckBox.Checked = false;


                    // Bit 3 enables vibration accumulation. This input has no counting checkbox,
                    // so bit 5 only affects the outer test and the cadence check.
                    if((geminiAccumCountParameters.VibInputSetup & 8) > 0)//8 = 0b0000_1000 = ACCUMMD
                    {   accumulateCountVibrationCheckBox.Checked = true;
                        
                        // Bit 4 chooses between the SOLV and SOV accumulation radios.
                        if((geminiAccumCountParameters.VibInputSetup & 16) > 0) //16 = 0b0001_0000 = SOLVBTN
                            accumulateCountVibSOLVRadioButton.Checked = true;
                        else
                            accumulateCountVibSOVRadioButton.Checked = true;

                        // VibrationAccumModulo is divided by 6 like the contact modulos, so a
                        // stored 24 shows as 4.
                        vibrationAccumHoursNUD.Value = Convert.ToDecimal(geminiAccumCountParameters.VibrationAccumModulo/6);
                    }
                    else
                        accumulateCountVibrationCheckBox.Checked = false;

                    //VibInputSetup related to Messaging Cadence for the vibration input
                    if((geminiAccumCountParameters.VibInputSetup & 32) <= 0 && 
                       (geminiAccumCountParameters.VibInputSetup & 8) <= 0)
                    {   accumCountMessageIntervalCheckBox.Checked = false;
                    }
                }
                else //VibInputSetup is zeroed out
                {   vibChangeState_EnabledCheckBox.Checked = false;
                    // Only three checkboxes are cleared for the vibration input, because it has no
                    // counting checkbox.
                    vibInterval_EnabledCheckBox.Checked = false;
                    accumulateCountVibrationCheckBox.Checked = false;
                }
                //Make these sections appear to function together while keeping as much functionality as 
                //possible from the V3.7.0 code.                
                //End VibInputSetup




                //Load our GENERAL MESSAGING BOXES
                if((geminiAccumCountParameters.AccumTXRate > 0 &&
                    geminiAccumCountParameters.AccumTXRate != 65535) //65535 is the flag value for off, so I don't know why the check is here.
                    || TimeOfDay_CB.Checked)
                {   if(!TimeOfDay_CB.Checked)
                    {  accumCountMessageIntervalCheckBox.Checked = true;
                       // When TimeOfDay_CB is checked, the message-interval checkbox and its NUDs
                       // are left as the earlier sections set them. Otherwise a positive
                       // AccumTXRate other than 65535 is split like the other minute counts, so
                       // 1440 gives 1 d 0 h 0 m. A value of 0, or 65535 with TimeOfDay_CB clear,
                       // unchecks the box.
                       accumulateCountDaysNUD.Value = Convert.ToDecimal(geminiAccumCountParameters.AccumTXRate / 24 / 60);
                       accumulateCountHoursNUD.Value = Math.Floor((geminiAccumCountParameters.AccumTXRate - accumulateCountDaysNUD.Value * 24 * 60) / 60);
                       accumulateCountMinsNUD.Value = Math.Floor(geminiAccumCountParameters.AccumTXRate - accumulateCountDaysNUD.Value * 24 * 60 - accumulateCountHoursNUD.Value * 60);
                       
                     
                    }
                }
                else
                    accumCountMessageIntervalCheckBox.Checked = false;

                //Reference: OnHelperBatteryVoltsMessageBatteryReplacementChanged()
                if(geminiMotionCOLParameters.ReplaceBatteryInterval > 0)
                {   replaceBatteryIntervalCheckBox.Checked = true;
                    // Any positive battery-replacement interval enables its checkbox. For example,
                    // 10080 minutes shows as 7 d 0 h 0 m.
                    replaceBatteryIntervalDaysNUD.Value = Convert.ToDecimal(geminiMotionCOLParameters.ReplaceBatteryInterval / 24 / 60);
                    replaceBatteryIntervalHoursNUD.Value = Math.Floor((geminiMotionCOLParameters.ReplaceBatteryInterval - replaceBatteryIntervalDaysNUD.Value * 24 * 60) / 60);
                    replaceBatteryIntervalMinsNUD.Value = Math.Floor(geminiMotionCOLParameters.ReplaceBatteryInterval - replaceBatteryIntervalDaysNUD.Value * 24 * 60 - replaceBatteryIntervalHoursNUD.Value * 60);
                }
                else
                    replaceBatteryIntervalCheckBox.Checked = false;

                //Reference: OnHelperMessageStatisticsMessageChanged()
                if(geminiMotionCOLParameters.StatisticsInterval > 0)
                {   statisticsIntervalCheckBox.Checked = true;
                    // The statistics interval follows the same pattern, so 90 minutes shows as 0 d
                    // 1 h 30 m.
                    statisticsIntervalDaysNUD.Value = Convert.ToDecimal(geminiMotionCOLParameters.StatisticsInterval / 24 / 60);
                    statisticsIntervalHoursNUD.Value = Math.Floor((geminiMotionCOLParameters.StatisticsInterval - statisticsIntervalDaysNUD.Value * 24 * 60) / 60);
                    statisticsIntervalMinsNUD.Value = Math.Floor(geminiMotionCOLParameters.StatisticsInterval - statisticsIntervalDaysNUD.Value * 24 * 60 - statisticsIntervalHoursNUD.Value * 60);
                }
                else
                    statisticsIntervalCheckBox.Checked = false;
            }//End try
            catch(Exception er)
            {   displayMessage("Invalid Parameters Value " + er.Message + " " + er.Source.ToString(), "Error");
            }

            // The last three steps run whether or not the try body finished. The repaint shows
            // either the fully loaded state or the partial state left by a caught exception.
            this.Refresh();
            // The first tab is selected again before loadOrReset is restored, so this selection
            // change also happens with the flag still true.
            MineControl1.SelectedIndex = 0;
            // Restores the value saved on entry rather than a fixed false, so a caller that was
            // already loading or resetting keeps its flag.
            loadOrReset = tempLoadOrReset;
        }
    }
}
