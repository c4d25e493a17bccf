/*
 * Drives the main configuration window the way a user would and checks what it shows and stores.
 * Tests open it with Ui.MainWindow, set NumericUpDown values, click controls by field name and
 * read fields, tab titles, list rows and background images back by reflection. A Dialogs object is
 * opened around each window: tests read the dialogs that came up through its Seen, Text and
 * WaitFor members, set Answer for yes/no prompts, and give Handle a function that acts on one form
 * and returns whether it took it. TimeOfDay rebuilds a time-of-day row from the machine's current
 * UTC offset, so expectations hold in any time zone.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace SMARTONEB.Tests
{
    // Jobs of the main window that need no unit: the modes and their tabs, the settings tabs with
    // the checks their handlers make, the menus and dialogs, and the window's own buttons. Then
    // the rules that editing rests on.
    public class WindowTests
    {
        /// <summary>
        /// Tab titles in the order MineControl1 holds them, joined by ", " as Tabs joins them. The
        /// motion sub-option adds Motion Settings second, and both square modes put Inside Square
        /// where Location Messages stands.
        /// </summary>
        const string TrackingTabs = "Mode of Operation, Location Messages, Input Settings, Options";
        const string MotionTabs = "Mode of Operation, Motion Settings, Location Messages, Input Settings, Options";
        const string SquareTabs = "Mode of Operation, Inside Square, Input Settings, Options";

        /// <summary>
        /// Joins the titles of the pages MineControl1 holds right now. Modes add and remove pages,
        /// so comparing one joined string checks both which pages are there and their order.
        /// </summary>
        static string Tabs(object form)
        {
            return string.Join(", ", Ui.Get<TabControl>(form, "MineControl1").TabPages.Cast<TabPage>().Select(t => t.Text));
        }

        /// <summary>
        /// Reads an image from the assembly's generated resource class by reflection; its
        /// properties are static and not public, hence NonPublic | Static. The tests compare the
        /// result with form.BackgroundImage through Assert.Same, so the two must be the same
        /// object.
        /// </summary>
        static Image Background(string name)
        {
            Type resources = typeof(geminiConfigToolForm).Assembly.GetType("SMARTONEB.Properties.Resources");
            return (Image)resources.GetProperty(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        /// <summary>
        /// Returns the current Value of the NumericUpDown stored in the named field, after any
        /// change the form's handlers have already made.
        /// </summary>
        static decimal Value(object form, string box)
        {
            return Ui.Get<NumericUpDown>(form, box).Value;
        }

        /// <summary>
        /// Setting Value raises ValueChanged when the value differs, so the form's handlers run as
        /// if the user typed, and their corrections show in the next read. A value outside the
        /// box's Minimum..Maximum throws instead of being clamped, so every value a test sets must
        /// fit the box's range at that moment.
        /// </summary>
        static void Value(object form, string box, decimal value)
        {
            Ui.Get<NumericUpDown>(form, box).Value = value;
        }

        /// <summary>
        /// Control.Enabled also reads false while a parent is disabled, so a false here may come
        /// from the enclosing panel.
        /// </summary>
        static bool Enabled(object form, string control)
        {
            return Ui.Get<Control>(form, control).Enabled;
        }

        /// <summary>
        /// Reads the Checked state of either a CheckBox or a RadioButton; a field of any other type
        /// fails the cast and throws.
        /// </summary>
        static bool Checked(object form, string box)
        {
            object control = Ui.Get<object>(form, box);
            return control is CheckBox c ? c.Checked : ((RadioButton)control).Checked;
        }

        /// <summary>
        /// Rows of the one list used both for the single location interval, as "dd days, hh hours,
        /// mm minutes", and for time-of-day rows.
        /// </summary>
        static string[] Times(object form)
        {
            return Ui.Get<ListBox>(form, "timeIntervalListBox").Items.Cast<object>().Select(i => i.ToString()).ToArray();
        }

        /// <summary>The time of day as the list shows it: GMT first, then the local time.</summary>
        static string TimeOfDay(int hour, int minute, string kind = "Location")
        {
            // Local minutes minus the current UTC offset, wrapped into 0..1439. At +120: 08:00
            // gives 480 - 120 = 360, 06:00 GMT. At +120: 01:00 gives 60 - 120 = -60; C# % keeps
            // the sign, so -60 % 1440 is -60, +1440 is 1380, % 1440 leaves 1380, 23:00 GMT.
            // Today's offset is used for every time.
            int gmt = ((hour * 60 + minute - (int)TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalMinutes) % 1440 + 1440) % 1440;
            // With GMT hh:mm first, ordinal order of these rows is GMT time order, and
            // AssertTimesInStep can read the minutes from the first five characters.
            return string.Format("{0:00}:{1:00} GMT, {2:00}:{3:00} Local Time, {4}", gmt / 60, gmt % 60, hour, minute, kind);
        }

        /// <summary>
        /// Hours go in before minutes and then Add is clicked. The boxes' handlers may change
        /// either value before the click, so the row added is whatever the boxes hold after both
        /// sets.
        /// </summary>
        static void AddTime(object form, int hour, int minute)
        {
            Value(form, "hoursNUD", hour);
            Value(form, "minsNUD", minute);
            Ui.Click(form, "addButton");
        }

        /// <summary>
        /// The list, the GMT minutes the unit is given and their strings must stay in the same
        /// order: Remove clears the slot of the selected row in both arrays.
        /// </summary>
        static void AssertTimesInStep(object form)
        {
            // Row text, array of GMT minutes and array of strings must match slot for slot. Slots
            // past the rows must hold 65535, ushort.MaxValue.
            string[] shown = Times(form);
            ushort[] minutes = Ui.Get<ushort[]>(form, "timeIntervalArray");
            string[] strings = Ui.Get<string[]>(form, "GMT_TimesArray");
            Assert.Equal(shown, strings.Take(shown.Length));
            // Rebuilds each row's GMT minutes from "hh:mm": "06:15 GMT, ..." gives 6 * 60 + 15 =
            // 375, which must sit in the same slot of timeIntervalArray.
            Assert.Equal(shown.Select(s => (ushort)(int.Parse(s.Substring(0, 2)) * 60 + int.Parse(s.Substring(3, 2)))), minutes.Take(shown.Length));
            Assert.All(minutes.Skip(shown.Length), m => Assert.Equal(65535, m));
        }

        static void Hover(Control control)
        {
            // OnMouseHover is protected, so it is called by reflection to raise the control's
            // MouseHover handlers with no pointer involved.
            typeof(Control).GetMethod("OnMouseHover", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        /// <summary>Answers a dialog later, from its own message loop, as a user pressing a button.</summary>
        static void Press(Form dialog, Button button)
        {
            // The click is queued on the dialog's thread and runs after Handle has returned.
            // Values Handle sets in the dialog's boxes are therefore in place when OK or Cancel
            // reads them.
            dialog.BeginInvoke((Action)(() => Ui.Click(button)));
        }

        // ---- Jobs ----

        [Fact]
        public void The_window_starts_in_tracking_without_motion_with_a_12_hour_location_interval()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                // Startup state: tracking mode without motion, its background, one 12-hour
                // interval, and no dialog shown.
                Assert.True(form.Visible);
                Assert.Equal(TrackingTabs, Tabs(form));
                Assert.True(Checked(form, "woMotionReportingRadioButton"));
                Assert.Same(Background("smartoneBG_AMWOM"), form.BackgroundImage);
                Assert.Equal(new[] { "00 days, 12 hours, 00 minutes" }, Times(form));
                // Add stays off while the list holds its single location interval; it turns on
                // only once that row is removed.
                Assert.False(Enabled(form, "addButton"));
                // The history file at this path must exist once the window has opened.
                Assert.True(File.Exists("C:/Taltevia/Files/History.thist2"));
                Assert.Empty(dialogs.Seen);
            }
        }

        [Fact]
        public void Switching_the_mode_of_operation_brings_its_tabs_and_background()
        {
            using (new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                // Each mode button swaps the tab set and the background together. Going back to
                // tracking leaves the without-motion sub-option checked again.
                Ui.Click(form, "wMotionReportingRadioButton");
                Assert.Equal(MotionTabs, Tabs(form));
                Assert.Same(Background("smartoneBG_AMWM"), form.BackgroundImage);
                Ui.Click(form, "changeOfLocationModeRadioButton");
                Assert.Equal(SquareTabs, Tabs(form));
                Assert.Same(Background("smartoneBG_TR"), form.BackgroundImage);
                Ui.Click(form, "relocationModeRadioButton");
                Assert.Equal(SquareTabs, Tabs(form));
                Assert.Same(Background("smartoneBG_RM"), form.BackgroundImage);
                Ui.Click(form, "trackingModeRadioButton");
                Assert.Equal(TrackingTabs, Tabs(form));
                Assert.Same(Background("smartoneBG_AMWOM"), form.BackgroundImage);
                Assert.True(Checked(form, "woMotionReportingRadioButton"));
            }
        }

        [Fact]
        public void The_location_interval_is_replaced_and_kept_to_35_minutes_or_more()
        {
            using (new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                // Removing the only row empties the list and turns Add on.
                Ui.Click(form, "removeButton");
                Assert.Empty(Times(form));
                Assert.True(Enabled(form, "addButton"));
                Value(form, "hoursNUD", 0);
                // 20 minutes with 0 hours is raised by the minutes box's handler to 35, the lowest
                // interval the window accepts.
                Value(form, "minsNUD", 20);
                Assert.Equal(35, Value(form, "minsNUD"));
                Ui.Click(form, "addButton");
                Assert.Equal(new[] { "00 days, 00 hours, 35 minutes" }, Times(form));
                // Adding the 35-minute interval fills the list's single row again, so Add turns
                // off.
                Assert.False(Enabled(form, "addButton"));
            }
        }

        [Fact]
        public void Times_of_day_are_added_removed_and_cleared()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                // Choosing times of day shows a notice about GMT and empties the list of the
                // interval row.
                Ui.Click(form, "timesOfDayMessageRadioButton");
                Assert.True(dialogs.WaitFor("schedule based on GMT times", 5), dialogs.Text);
                Assert.Empty(Times(form));
                AddTime(form, 12, 0);
                AddTime(form, 8, 0);
                AddTime(form, 18, 30);
                // Rows come back in ordinal order of their text, which is GMT time order, not the
                // order they were added.
                Assert.Equal(new[] { TimeOfDay(8, 0), TimeOfDay(12, 0), TimeOfDay(18, 30) }.OrderBy(s => s, StringComparer.Ordinal), Times(form));
                // The row is selected by its exact text, so TimeOfDay must rebuild it character
                // for character before Remove can act on it.
                Ui.Get<ListBox>(form, "timeIntervalListBox").SelectedItem = TimeOfDay(12, 0);
                Ui.Click(form, "removeButton");
                Assert.Equal(new[] { TimeOfDay(8, 0), TimeOfDay(18, 30) }.OrderBy(s => s, StringComparer.Ordinal), Times(form));
                AssertTimesInStep(form);
                Ui.Click(form, "clearButton");
                Assert.Empty(Times(form));
                AssertTimesInStep(form);
            }
        }

        [Fact]
        public void The_in_motion_interval_stays_below_the_location_interval()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                Ui.Click(form, "wMotionReportingRadioButton");
                // Ten minutes is the in-motion default.
                Assert.Equal(10, Value(form, "inMotionIntervalMinsNUD"));
                // 13 hours is not below the 12-hour at-rest interval, so the handler cuts
                // in-motion to 0 d 11 h 59 m, 719 minutes, one minute under 720, and warns.
                Value(form, "inMotionIntervalHoursNUD", 13);
                Assert.Equal(new decimal[] { 0, 11, 59 }, new[] { Value(form, "inMotionIntervalDaysNUD"), Value(form, "inMotionIntervalHoursNUD"), Value(form, "inMotionIntervalMinsNUD") });
                Assert.True(dialogs.WaitFor("In Motion Interval greater than or equal to the At Rest Interval", 5), dialogs.Text);
                // At rest is now 1 day, 1440 minutes, taken from the boxes rather than the list
                // row. In-motion hours go to 0 before days go to 1, and 1 d 0 h 59 m is cut to
                // 1439 minutes, 0 d 23 h 59 m.
                Value(form, "daysNUD", 1);
                Value(form, "hoursNUD", 0);
                Value(form, "inMotionIntervalHoursNUD", 0);
                Value(form, "inMotionIntervalDaysNUD", 1);
                Assert.Equal(new decimal[] { 0, 23, 59 }, new[] { Value(form, "inMotionIntervalDaysNUD"), Value(form, "inMotionIntervalHoursNUD"), Value(form, "inMotionIntervalMinsNUD") });
                // Unticking the in-motion message disables the panel that holds its interval
                // boxes.
                Ui.Click(form, "inMotionMessageCheckBox");
                Assert.False(Enabled(form, "inMotionMessagePanel"));
            }
        }

        [Fact]
        public void The_inside_square_is_sized_in_any_unit_and_its_intervals_edited()
        {
            using (new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                Ui.Click(form, "changeOfLocationModeRadioButton");
                // The square size starts at 200 in the selected unit. Setting it to 1500 gives 1.5
                // in insideCOLSquareKilometers, compared to six decimal places.
                Assert.Equal(200, Value(form, "insideSquareDistanceNUD"));
                Value(form, "insideSquareDistanceNUD", 1500);
                Assert.Equal(1.5, Ui.Get<double>(form, "insideCOLSquareKilometers"), 6);
                // Both checkboxes start ticked, so each click turns its interval off and disables
                // the panel beside it.
                Ui.Click(form, "insideCOLIntervalEnabledCheckBox");
                Assert.False(Enabled(form, "insideCOLIntervalNumericPanel"));
                Ui.Click(form, "outsideCOLAtRestIntervalCheckBox");
                Assert.False(Enabled(form, "outsideCOLAtRestIntervalPanel"));
            }
        }

        [Fact]
        public void Input_messages_are_set_per_input_with_the_tabs_kept_together()
        {
            using (new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                // The Input Settings page is selected before any of its controls are clicked.
                Ui.Get<TabControl>(form, "MineControl1").SelectedTab = Ui.Get<TabPage>(form, "inputSettingsTabPage");
                // Per input, the change-of-state message and the interval message exclude each
                // other: enabling one disables the other's checkbox.
                Ui.Click(form, "input1ChangeState_EnabledCheckBox");
                Assert.True(Enabled(form, "input1Panel"));
                Assert.False(Enabled(form, "input1Interval_EnabledCheckBox"));
                Ui.Click(form, "input1OpensRadioButton");
                // Moving tabControlContact to its second page moves inputMessageIntervalTabControl
                // to the same page.
                Ui.Get<TabControl>(form, "tabControlContact").SelectedIndex = 1;
                Assert.Equal(1, Ui.Get<TabControl>(form, "inputMessageIntervalTabControl").SelectedIndex);
                Ui.Click(form, "input2Interval_EnabledCheckBox");
                Assert.True(Enabled(form, "InputIntervalWhilePanel"));
                Assert.False(Enabled(form, "input2ChangeState_EnabledCheckBox"));
                // A wetted contact relabels input 2's closed choice with its voltage threshold.
                Ui.Click(form, "wettedContactRadioButtonInput2");
                Assert.Equal(">=3V", Ui.Get<RadioButton>(form, "input2IntervalClosedRadioButton").Text);
                // Turning on accumulate for input 2 also ticks the accumulated count message and
                // enables its hours box. The last check shows input 1's choice survived the
                // changes to input 2.
                Ui.Click(form, "accumulateInput2CheckBox");
                Assert.True(Checked(form, "accumCountMessageIntervalCheckBox"));
                Assert.True(Enabled(form, "input2AccumHoursNUD"));
                Assert.True(Checked(form, "input1OpensRadioButton"));
            }
        }

        [Fact]
        public void The_options_are_switched_and_their_intervals_kept_to_35_minutes_or_more()
        {
            using (new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                // The first click turns statistics off and disables its panel. The second turns it
                // back on, with the days box at 30.
                Ui.Click(form, "statisticsIntervalCheckBox");
                Assert.False(Enabled(form, "statisticsIntervalPanel"));
                Ui.Click(form, "statisticsIntervalCheckBox");
                Assert.Equal(30, Value(form, "statisticsIntervalDaysNUD"));
                Value(form, "replaceBatteryIntervalDaysNUD", 0);
                // 0 days and 10 minutes is raised to 35 minutes, as for the location interval.
                Value(form, "replaceBatteryIntervalMinsNUD", 10);
                Assert.Equal(35, Value(form, "replaceBatteryIntervalMinsNUD"));
                // The box value 10 is stored in the parameters object as 40, so what the unit gets
                // is not the number typed.
                Value(form, "hysteresisValue", 10);
                Assert.Equal(40, Ui.Get<cGeminiConfigParameters>(form, "geminiOperationalConfigParameters").Hysteresis);
                // The power checkbox sets powerOnOffCurrentOperation to PowerOn. Enabling
                // beaconing then disables checkboxAirFinder.
                Ui.Click(form, "powerOnOffCheckbox");
                Assert.Equal(Power_On_Off.PowerOn, Ui.Get<Power_On_Off>(form, "powerOnOffCurrentOperation"));
                Ui.Click(form, "checkBoxBeaconingEnabled");
                Assert.False(Enabled(form, "checkboxAirFinder"));
            }
        }

        [Fact]
        public void New_default_configuration_resets_on_yes_and_keeps_the_form_on_no()
        {
            // The first prompt is answered No, so the form must keep the motion sub-option and the
            // 20 minutes typed before it.
            using (Dialogs dialogs = new Dialogs { Answer = DialogResult.No })
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                Ui.Click(form, "wMotionReportingRadioButton");
                Value(form, "inMotionIntervalMinsNUD", 20);
                Ui.Click(form, "newDefaultConfigurationToolStripMenuItem");
                Assert.Equal(MotionTabs, Tabs(form));
                Assert.Equal(20, Value(form, "inMotionIntervalMinsNUD"));
                // Answered Yes, the reset restores tracking without motion and the 10-minute
                // in-motion default.
                dialogs.Answer = DialogResult.Yes;
                Ui.Click(form, "newDefaultConfigurationToolStripMenuItem");
                Assert.Equal(TrackingTabs, Tabs(form));
                Assert.True(Checked(form, "woMotionReportingRadioButton"));
                Assert.Equal(10, Value(form, "inMotionIntervalMinsNUD"));
                // Seen entries begin with the dialog's form name and caption; both prompts must
                // have been recorded.
                Assert.Equal(2, dialogs.Seen.Count(s => s.StartsWith("newDefaultConfigForm: Restore Default Settings")));
            }
        }

        [Fact]
        public void The_about_box_shows_the_name_and_version()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                Ui.Click(form, "aboutTalteviaToolStripMenuItem");
                // The About box text carries the product name and version read from Application at
                // run time.
                Assert.Contains(dialogs.Seen, s => s.StartsWith("AboutBox1: About " + Application.ProductName + ": " + Application.ProductName + "\nVersion " + Application.ProductVersion));
            }
        }

        [Fact]
        public void The_vibration_settings_dialog_hands_back_its_values_on_ok_and_keeps_them_on_cancel()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                decimal sensitivity = 20;
                string button = "okButton";
                // The lambda captures sensitivity and button, so changing them before the second
                // click changes what the second dialog is given and which button ends it.
                dialogs.Handle = f =>
                {
                    Value(f, "sensitivityNUD", sensitivity);
                    Value(f, "vibrationNUD", sensitivity + 1);
                    Press(f, Ui.Get<Button>(f, button));
                    return true;
                };
                Ui.Click(form, "wMotionReportingRadioButton");
                Ui.Click(form, "vibrationSettingsButton");
                // OK hands sensitivity back as the string "20" and vibration as the number 21.
                Assert.Equal("20", form.myGemFormVibSensorMotion);
                Assert.Equal(21, form.myGemFormVibMotion);
                sensitivity = 25;
                button = "cancelButton";
                // The same dialog closed with Cancel leaves the values from the OK run unchanged.
                Ui.Click(form, "vibrationSettingsButton");
                Assert.Equal("20", form.myGemFormVibSensorMotion);
                Assert.Equal(21, form.myGemFormVibMotion);
            }
        }

        [Fact]
        public void The_motion_detection_dialog_hands_back_its_values_on_ok_and_keeps_them_on_cancel()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                decimal oneAxis = 3.4m;
                string button = "okButton";
                // Handle sets the sensitivity and the one-axis value and then presses the named
                // button on the dialog's thread.
                dialogs.Handle = f =>
                {
                    Value(f, "smartOneCSensitivityNUD", 7);
                    Value(f, "oneAxisNUD", oneAxis);
                    Press(f, Ui.Get<Button>(f, button));
                    return true;
                };
                Ui.Click(form, "wMotionReportingRadioButton");
                Ui.Click(form, "motDetectionSettingsButton");
                // Sensitivity comes back as the string "7", and 3.4 is stored as whole part 3 and
                // decimal digit 4.
                Assert.Equal("7", form.myGemFormS1CMotion);
                Assert.Equal(new decimal[] { 3, 4 }, new[] { form.myGemFormOneAxisInt, form.myGemFormOneAxisDec });
                // 1.2 is then given with Cancel and must not replace 3 and 4.
                oneAxis = 1.2m;
                button = "cancelButton";
                Ui.Click(form, "motDetectionSettingsButton");
                Assert.Equal(new decimal[] { 3, 4 }, new[] { form.myGemFormOneAxisInt, form.myGemFormOneAxisDec });
            }
        }

        [Fact]
        public void The_mixed_products_welcome_shows_its_steps()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                // The welcome text is checked line by line, including its newlines and leading
                // spaces.
                Ui.Click(form, "mixedProductsWelcomeToolStripMenuItem");
                Assert.True(dialogs.WaitFor("Mixed Products Welcome", 5), dialogs.Text);
                Assert.Contains("\n    To use a SmartOne B Configuration", dialogs.Text);
                Assert.Contains("\n        1.  Read the Configuration from the SmartOne B", dialogs.Text);
            }
        }

        [Fact]
        public void A_wait_box_shown_from_a_worker_thread_is_the_one_handed_back_and_hidden()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                // Handle claims only the box captioned "Connecting...", so Dialogs neither answers
                // nor closes it and it stays up.
                dialogs.Handle = f => f is myMessageBox && f.Text == "Connecting...";
                myMessageBox box = null;
                // The call is made from a thread that is not the window's. When the worker has
                // finished, it must have been handed back the very box that is on screen.
                System.Threading.Thread worker = new System.Threading.Thread(() => box = form.displayMessageToHide("Please wait", "Connecting...", 0));
                worker.Start();
                Assert.True(Ui.Until(() => !worker.IsAlive, 5));
                Assert.True(box.Visible);
                // hideMessageBox must close and dispose the box it was given.
                form.hideMessageBox(box);
                Assert.True(box.IsDisposed);
            }
        }

        [Fact]
        public void Help_shows_its_placeholder()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                // The help item shows placeholder text only.
                Ui.Click(form, "fAQToolStripMenuItem");
                Assert.Contains("Marketing will add something later!", dialogs.Text);
            }
        }

        /// <summary>
        /// Mono starts an address no browser takes as a program of that name, looked for from the
        /// working folder first: a recorder put there stands in for the system's browser.
        /// </summary>
        static string Browser(string address)
        {
            // The address is used as a path relative to the working folder, so its parts after the
            // scheme become folders that must exist before the file is written.
            string path = Path.Combine(Directory.GetCurrentDirectory(), address);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // A shell script that creates "<its own path>.opened" when run, so a run leaves a
            // marker file behind.
            File.WriteAllText(path, "#!/bin/sh\ntouch \"$0.opened\"\n");
            // chmod makes the script runnable, and the test waits for it so the item is not
            // clicked before that.
            Process.Start(new ProcessStartInfo("chmod", "+x \"" + path + "\"") { UseShellExecute = false }).WaitForExit();
            return path + ".opened";
        }

        [Fact]
        public void The_product_and_website_items_hand_their_address_to_the_browser()
        {
            string shop = "http://shop.vendor.example/index.php?main_page=product_info&products_id=79";
            string products = "https://www.vendor.example/en-us/products/asset-management/";
            // Each menu item beside the address it must hand to the browser. Two menus offer the
            // same three products, so each address appears twice.
            string[,] items =
            {
                { "smartOneBToolStripMenuItem1", shop }, { "smartOneCToolStripMenuItem1", products + "smartonec" },
                { "smartOneSolarToolStripMenuItem1", products + "smartonesolar" }, { "smartOneBToolStripMenuItem", shop },
                { "smartOneCToolStripMenuItem", products + "smartonec" }, { "smartOneSolarToolStripMenuItem", products + "smartonesolar" }
            };
            using (new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                // For each item a recorder is written, the item clicked and the marker awaited.
                // The marker is then deleted, so the second item with the same address must create
                // it again.
                for (int i = 0; i < items.GetLength(0); i++)
                {
                    string opened = Browser(items[i, 1]);
                    Ui.Click(form, items[i, 0]);
                    Assert.True(Ui.Until(() => File.Exists(opened), 5), items[i, 0]);
                    File.Delete(opened);
                }
            }
        }

        [Fact]
        public void The_question_mark_turns_the_tool_tips_on_and_off()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                // The window keeps one message box for tool tips. Handle claims it, so Dialogs
                // leaves it showing.
                myMessageBox tip = Ui.Get<myMessageBox>(form, "toolMessageBox");
                dialogs.Handle = f => f == tip;
                Button summary = Ui.Get<Button>(form, "viewConfigSummaryButton");
                // With tips off, hovering leaves the box hidden.
                Hover(summary);
                Assert.False(tip.Visible);
                Ui.Click(form, "questionMarkButton");
                // After the question mark, hovering shows the button's help. The box then hides by
                // itself within the limit of 8.
                Hover(summary);
                Assert.True(tip.Visible);
                Assert.Equal("This button provides a summary of the current configuration of the tool.", tip.myMessageBoxLabel.Text);
                Assert.True(Ui.Until(() => !tip.Visible, 8));
                // A second click turns tips off, and IsToolTipActive.Get reads false.
                Ui.Click(form, "questionMarkButton");
                Assert.False(IsToolTipActive.Get());
            }
        }

        [Fact]
        public void A_message_box_shows_its_whole_text_and_its_ok_button()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                Rectangle shown = Rectangle.Empty, needed = Rectangle.Empty;
                dialogs.Handle = f =>
                {
                    // Only message boxes are taken, and for each one the client area and the space
                    // that the label and OK button need are recorded.
                    if (!(f is myMessageBox box)) return false;
                    // With no window manager under Xvfb the shown box is not activated: as then.
                    Ui.Call(box, "OnActivated", EventArgs.Empty);
                    shown = box.ClientRectangle;
                    needed = Rectangle.Union(box.myMessageBoxLabel.Bounds, Ui.Get<Button>(box, "OKButton").Bounds);
                    // Setting DialogResult closes the modal box and hands control back to the
                    // handler that opened it.
                    box.DialogResult = DialogResult.OK;
                    return true;
                };
                // "Please Refresh ESNs", as no unit is listed.
                Ui.Call(form, "testVibrationSensorSensitivityToolStripMenuItem_Click", null, EventArgs.Empty);
                // needed is empty only if no message box came up, so this proves the handler ran
                // before its size check counts.
                Assert.False(needed.IsEmpty);
                Assert.True(shown.Contains(needed), shown + " does not hold " + needed);
            }
        }

        [Fact]
        public void The_airfinder_and_continuous_gps_prompts_refuse_a_wrong_password()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                dialogs.Handle = f =>
                {
                    // Only prompts whose caption starts with "Unlock" are taken. Each gets an
                    // eight-digit password in its single TextBox, and OK is pressed.
                    if (!f.Text.StartsWith("Unlock")) return false;
                    f.Controls.OfType<TextBox>().Single().Text = "12345678";
                    Press(f, f.Controls.OfType<Button>().Single(b => b.Name == "okButton"));
                    return true;
                };
                Ui.Click(form, "airFinderConfigurationToolStripMenuItem");
                // After the failure the AirFinder checkbox stays hidden and the menu item stays
                // enabled, so it can be tried again.
                Assert.Contains("Authentication Failed.: Please enter the correct password and try again.", dialogs.Text);
                Assert.False(Ui.Get<CheckBox>(form, "checkboxAirFinder").Visible);
                Assert.True(Ui.Get<ToolStripMenuItem>(form, "airFinderConfigurationToolStripMenuItem").Enabled);
                Ui.Click(form, "continousGPSMode");
                // The continuous GPS prompt fails the same way, groupBox3 stays hidden, and its
                // item stays enabled.
                Assert.Contains("Activation Failed: Please enter the correct password and try again.", dialogs.Text);
                Assert.False(Ui.Get<GroupBox>(form, "groupBox3").Visible);
                Assert.True(Ui.Get<ToolStripMenuItem>(form, "continousGPSMode").Enabled);
            }
        }

        [Fact]
        public void The_window_minimises_and_closes()
        {
            using (new Dialogs())
            {
                // Not in a using block: the red X button must dispose the form itself, and the
                // final check proves it did.
                geminiConfigToolForm form = Ui.MainWindow();
                Ui.Click(form, "minimizeButton");
                // No window manager runs under Xvfb to iconify the window (WindowState reads what
                // X shows): the state the window asked for is read instead.
                Assert.Equal(FormWindowState.Minimized, Ui.Get<FormWindowState>(form, "window_state"));
                Ui.Click(form, "redXButton");
                Assert.True(form.IsDisposed);
            }
        }

        // ---- Rules the editing rests on ----

        [Fact]
        public void Times_of_day_keep_35_minutes_apart_and_refuse_a_repeat()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                Ui.Click(form, "timesOfDayMessageRadioButton");
                // 8:34 is 34 minutes after 8:00, one short of the minimum, so it is refused.
                AddTime(form, 8, 0);
                AddTime(form, 8, 34);
                Assert.True(dialogs.WaitFor("Info: Minimum Interval is 35 minutes!", 5), dialogs.Text);
                // An exact repeat of 8:00 gets its own message rather than the minimum-interval
                // one.
                AddTime(form, 8, 0);
                Assert.True(dialogs.WaitFor("Info: You already have this time!", 5), dialogs.Text);
                // 7:25 is exactly 35 minutes before 8:00, so it is accepted, and the
                // minimum-interval message must still have come up only once.
                AddTime(form, 7, 25);
                Assert.Equal(1, dialogs.Seen.Count(s => s.Contains("Minimum Interval is 35 minutes!")));
                Assert.Equal(new[] { TimeOfDay(7, 25), TimeOfDay(8, 0) }.OrderBy(s => s, StringComparer.Ordinal), Times(form));
                AssertTimesInStep(form);
            }
        }

        [Fact]
        public void Up_to_twelve_times_of_day_stay_in_time_order_in_the_list_and_in_what_the_unit_is_given()
        {
            using (new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                Ui.Click(form, "timesOfDayMessageRadioButton");
                // Hours in a scrambled order, each at :15 and two hours apart, so no pair is under
                // 35 minutes and each insert lands mid-list. The arrays are checked after every
                // add.
                foreach (int hour in new[] { 22, 2, 14, 6, 18, 10, 0, 12, 4, 20, 8, 16 })
                {
                    AddTime(form, hour, 15);
                    AssertTimesInStep(form);
                }
                // At twelve rows the window takes no more: Add and the hours box are disabled.
                Assert.Equal(12, Times(form).Length);
                Assert.False(Enabled(form, "addButton"));
                Assert.False(Enabled(form, "hoursNUD"));
                // Removing one row from the middle leaves the slots in step and turns Add back on.
                Ui.Get<ListBox>(form, "timeIntervalListBox").SelectedItem = TimeOfDay(10, 15);
                Ui.Click(form, "removeButton");
                Assert.DoesNotContain(TimeOfDay(10, 15), Times(form));
                AssertTimesInStep(form);
                Assert.True(Enabled(form, "addButton"));
            }
        }

        [Fact]
        public void Turning_accumulate_at_times_of_day_off_removes_only_the_accumulate_times()
        {
            using (new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                Ui.Click(form, "timesOfDayMessageRadioButton");
                // 15:00 is added as a location time before accumulate at times of day is turned
                // on.
                AddTime(form, 15, 0);
                Ui.Click(form, "accumulateInput1CheckBox");
                // Ticking TimeOfDay_CB selects the accumulation kind, so 9:00 and 12:00 are added
                // as Accumulate rows. After locationRadioButton, 6:00 is a location row.
                Ui.Click(form, "TimeOfDay_CB");
                Assert.True(Checked(form, "accumulationRB"));
                AddTime(form, 9, 0);
                AddTime(form, 12, 0);
                Ui.Click(form, "locationRadioButton");
                AddTime(form, 6, 0);
                Assert.Contains(TimeOfDay(9, 0, "Accumulate"), Times(form));
                // Unticking TimeOfDay_CB removes only the Accumulate rows and leaves both location
                // rows and the arrays in step.
                Ui.Click(form, "TimeOfDay_CB");
                Assert.Equal(new[] { TimeOfDay(6, 0), TimeOfDay(15, 0) }.OrderBy(s => s, StringComparer.Ordinal), Times(form));
                AssertTimesInStep(form);
            }
        }

        [Fact]
        public void A_location_interval_of_45_days_or_more_is_whole_days()
        {
            using (new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                Ui.Click(form, "removeButton");
                // From 45 days up the hours box's Maximum drops to 0, which also forces its value
                // to 0, so the interval is whole days.
                Value(form, "daysNUD", 45);
                Assert.Equal(0, Ui.Get<NumericUpDown>(form, "hoursNUD").Maximum);
                Assert.Equal(0, Value(form, "hoursNUD"));
                Ui.Click(form, "addButton");
                Assert.Equal(new[] { "45 days, 00 hours, 00 minutes" }, Times(form));
                // At 44 days the hours box allows up to 23 again.
                Value(form, "daysNUD", 44);
                Assert.Equal(23, Ui.Get<NumericUpDown>(form, "hoursNUD").Maximum);
            }
        }

        [Fact]
        public void The_inside_square_converts_its_size_between_units_and_keeps_each_units_minimum()
        {
            using (new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                // The square size conversions are checked in relocation mode.
                Ui.Click(form, "relocationModeRadioButton");
                ComboBox unit = Ui.Get<ComboBox>(form, "insideSquareDistanceComboBox");
                NumericUpDown size = Ui.Get<NumericUpDown>(form, "insideSquareDistanceNUD");
                // Each unit shows the size rounded up to its step, so it never falls below the
                // minimum: 200 m is 0.2 km, 0.1243 mi shown as 0.125, that is 220 yd, 201.2 m.
                string[] units = { "kilometers", "miles", "yards", "meters" };
                decimal[] sizes = { 0.2m, 0.125m, 220, 202 };
                decimal[] minimums = { 0.2m, 0.125m, 219, 200 };
                // Each unit is selected in turn, and each step converts from the unit before it:
                // meters last.
                for (int i = 0; i < units.Length; i++)
                {
                    unit.SelectedItem = units[i];
                    Assert.Equal(new[] { sizes[i], minimums[i] }, new[] { size.Value, size.Minimum });
                }
                // The last unit selected is meters, so 1000 here is meters, 1.0 km. In yards it
                // reads 1093.
                size.Value = 1000;
                Assert.Equal(1.0, Ui.Get<double>(form, "insideCOLSquareKilometers"), 6);
                unit.SelectedItem = "yards";
                Assert.Equal(1093, size.Value);
            }
        }

        [Fact]
        public void Each_mode_shows_only_its_own_settings()
        {
            using (new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                // Visible reads false for a control on a tab page that is not shown, so the right
                // page is selected before each Visible check.
                TabControl tabs = Ui.Get<TabControl>(form, "MineControl1");
                TabControl vibrationPages = Ui.Get<TabControl>(form, "accumulateCountMessageTabControl");
                Ui.Click(form, "wMotionReportingRadioButton");
                Value(form, "inMotionIntervalMinsNUD", 20);
                // Tracking after the motion sub-option keeps it: the motion tabs and the typed 20
                // minutes remain.
                Ui.Click(form, "trackingModeRadioButton");
                Assert.Equal(MotionTabs, Tabs(form));
                Assert.Equal(20, Value(form, "inMotionIntervalMinsNUD"));
                // The page count of accumulateCountMessageTabControl shows which set of pages the
                // mode brings.
                Assert.Equal(3, vibrationPages.TabCount);
                // Relocation hides the motion panel, shows its own recentering panel on Inside
                // Square, and leaves the inside interval unticked.
                Ui.Click(form, "relocationModeRadioButton");
                Assert.Equal(SquareTabs, Tabs(form));
                Assert.False(Ui.Get<Panel>(form, "motionModePanel").Visible);
                Assert.Equal(3, vibrationPages.TabCount);
                Assert.False(Checked(form, "insideCOLIntervalEnabledCheckBox"));
                tabs.SelectedTab = Ui.Get<TabPage>(form, "insideSquareTabPage");
                Assert.True(Ui.Get<Panel>(form, "relocationRecenteringMessagePanel").Visible);
                Assert.False(Ui.Get<Panel>(form, "changeOfLocationMessagePanel").Visible);
                // Change of location shows its own message panel instead and ticks the inside
                // interval.
                Ui.Click(form, "changeOfLocationModeRadioButton");
                tabs.SelectedTab = Ui.Get<TabPage>(form, "insideSquareTabPage");
                Assert.True(Ui.Get<Panel>(form, "changeOfLocationMessagePanel").Visible);
                Assert.False(Ui.Get<Panel>(form, "relocationRecenteringMessagePanel").Visible);
                Assert.True(Checked(form, "insideCOLIntervalEnabledCheckBox"));
                tabs.SelectedTab = Ui.Get<TabPage>(form, "inputSettingsTabPage");
                // The accumulate-at-times-of-day checkbox is hidden in the square modes and shown
                // again in tracking.
                Assert.False(Ui.Get<CheckBox>(form, "TimeOfDay_CB").Visible);
                // Tracking after a square mode returns to the without-motion sub-option, which
                // brings two pages here instead of three.
                Ui.Click(form, "trackingModeRadioButton");
                Assert.Equal(2, vibrationPages.TabCount);
                tabs.SelectedTab = Ui.Get<TabPage>(form, "inputSettingsTabPage");
                Assert.True(Ui.Get<CheckBox>(form, "TimeOfDay_CB").Visible);
                tabs.SelectedIndex = 0;
                Assert.True(Ui.Get<Panel>(form, "motionModePanel").Visible);
            }
        }

        [Fact]
        public void The_in_motion_interval_is_5_minutes_or_more_and_not_shorter_than_an_input_interval()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                Ui.Click(form, "wMotionReportingRadioButton");
                // 2 minutes is raised to the in-motion minimum of 5.
                Value(form, "inMotionIntervalMinsNUD", 2);
                Assert.Equal(5, Value(form, "inMotionIntervalMinsNUD"));
                Value(form, "inMotionIntervalMinsNUD", 30);
                Ui.Click(form, "input1Interval_EnabledCheckBox");
                // An input interval of 45 minutes is cut to the 30-minute in-motion interval, with
                // a warning.
                Value(form, "inputIntervalMinsNUD", 45);
                Assert.Equal(30, Value(form, "inputIntervalMinsNUD"));
                Assert.True(dialogs.WaitFor("Undesired State Interval greater than the In Motion interval", 5), dialogs.Text);
                // In-motion may not go under the input interval, so 20 is pushed back up to 30.
                Value(form, "inMotionIntervalMinsNUD", 20);
                Assert.Equal(30, Value(form, "inMotionIntervalMinsNUD"));
                // The reset of New default configuration leaves each input interval box one check.
                dialogs.Answer = DialogResult.Yes;
                Ui.Click(form, "newDefaultConfigurationToolStripMenuItem");
                NumericUpDown mins = Ui.Get<NumericUpDown>(form, "inputIntervalMinsNUD");
                Assert.Equal(10, mins.Value);
                // Component.Events is protected. The private static ValueChangedEvent key is read
                // through Ui.Get, and the invocation list for that key counts the handlers
                // subscribed to ValueChanged.
                EventHandlerList events = (EventHandlerList)typeof(Component).GetProperty("Events", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mins);
                // Exactly one handler must remain, or each value change would run the check more
                // than once.
                Assert.Single(events[Ui.Get<object>(mins, "ValueChangedEvent")].GetInvocationList());
            }
        }

        [Fact]
        public void Adding_a_location_interval_at_or_below_the_in_motion_interval_lowers_the_in_motion_interval()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                Ui.Click(form, "wMotionReportingRadioButton");
                // In-motion is set to 1 hour before at rest is replaced with 40 minutes.
                Value(form, "inMotionIntervalHoursNUD", 1);
                Ui.Click(form, "removeButton");
                Value(form, "hoursNUD", 0);
                Value(form, "minsNUD", 40);
                Ui.Click(form, "addButton");
                // Adding 40 minutes of at rest lowers in-motion from 1 hour to 39 minutes, one
                // under 40, and warns.
                Assert.Equal(new decimal[] { 0, 0, 39 }, new[] { Value(form, "inMotionIntervalDaysNUD"), Value(form, "inMotionIntervalHoursNUD"), Value(form, "inMotionIntervalMinsNUD") });
                Assert.True(dialogs.WaitFor("In Motion Interval greater than or equal to the At Rest Interval", 5), dialogs.Text);
                // At rest 1 day 5 hours under an in-motion 2 days: in motion becomes 1 day, and
                // its boxes still check what is typed next.
                Ui.Click(form, "removeButton");
                // Days go to 3 before in-motion days go to 2. The in-motion box checks against at
                // rest as it changes, so 2 days is allowed here.
                Value(form, "daysNUD", 3);
                Value(form, "inMotionIntervalDaysNUD", 2);
                Value(form, "daysNUD", 1);
                Value(form, "hoursNUD", 5);
                Ui.Click(form, "addButton");
                Assert.Equal(new decimal[] { 1, 0, 0 }, new[] { Value(form, "inMotionIntervalDaysNUD"), Value(form, "inMotionIntervalHoursNUD"), Value(form, "inMotionIntervalMinsNUD") });
                Value(form, "inMotionIntervalDaysNUD", 0);
                // Dropping the days leaves 0 minutes, which the box raises to its 5-minute
                // minimum.
                Assert.Equal(5, Value(form, "inMotionIntervalMinsNUD"));
            }
        }

        [Fact]
        public void The_position_check_and_outside_intervals_fit_inside_the_square_intervals()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                // The inside interval with 0 days is raised to 35 minutes, and the position check
                // is cut to 0 h 35 m with a warning.
                Ui.Click(form, "changeOfLocationModeRadioButton");
                Value(form, "intervalInsideCOLDaysNUD", 0);
                Assert.Equal(35, Value(form, "intervalInsideCOLMinsNUD"));
                Assert.Equal(new decimal[] { 0, 35 }, new[] { Value(form, "COLDeterminationIntervalHoursNUD"), Value(form, "COLDeterminationIntervalMinsNUD") });
                Assert.True(dialogs.WaitFor("Position Check Interval larger than the Message Interval inside", 5), dialogs.Text);
                // With the inside interval at 5 h 35 m, 6 hours outside in motion is cut to 5 h 35
                // m, with its own warning.
                Value(form, "intervalInsideCOLHoursNUD", 5);
                Value(form, "intervalOutsideCOLInMotionHoursNUD", 6);
                Assert.Equal(new decimal[] { 5, 35 }, new[] { Value(form, "intervalOutsideCOLInMotionHoursNUD"), Value(form, "intervalOutsideCOLInMotionMinsNUD") });
                Assert.True(dialogs.WaitFor("In Motion Interval larger than the Message Interval inside", 5), dialogs.Text);
            }
        }

        [Fact]
        public void Input_messages_exclude_accumulating_at_times_of_day_and_share_one_gps_choice()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                // Accumulating input 1 with an interval message on input 2 makes the checkbox
                // refuse to tick and shows why.
                Ui.Click(form, "accumulateInput1CheckBox");
                Ui.Click(form, "input2Interval_EnabledCheckBox");
                Ui.Click(form, "TimeOfDay_CB");
                Assert.False(Checked(form, "TimeOfDay_CB"));
                Assert.True(dialogs.WaitFor("Info: Accumulate Time of Day Messages cannot be combined", 5), dialogs.Text);
                // With the interval message off, both inputs send change-of-state messages.
                Ui.Click(form, "input2Interval_EnabledCheckBox");
                Ui.Click(form, "input1ChangeState_EnabledCheckBox");
                Ui.Click(form, "input2ChangeState_EnabledCheckBox");
                // The GPS choice is shared: setting it on input 2 carries to input 1 and the
                // vibration message, with a notice.
                Ui.Get<ComboBox>(form, "input2SendMessage_ComboBox").SelectedItem = "Without GPS";
                Assert.Equal("Without GPS", Ui.Get<ComboBox>(form, "input1SendMessage_ComboBox").SelectedItem);
                Assert.Equal("Without GPS", Ui.Get<ComboBox>(form, "vibSendMessage_ComboBox").SelectedItem);
                Assert.True(dialogs.WaitFor("Inputs must have same configuration for GPS setting!", 5), dialogs.Text);
            }
        }
    }
}
