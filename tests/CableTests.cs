/*
 * Drives the main window's serial-cable jobs against the shared StandIn units, which the asserts
 * expect on /dev/ttyUSB0, 1 and 2 as B, C and Solar. A full refresh is slow, so the rows of the
 * first one are kept in the static listed, and Listed replays them into later windows through
 * listViewAdd, enables the jobs that talk to a unit and selects one. Modal test windows are worked
 * by Run, which claims them through the Dialogs handler and polls them with a WinForms timer,
 * firing their own timers early with Tick. Tests that change the units with units.Send or
 * units.Start undo it in a finally block, because every test of the units collection shares them.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace SMARTONEB.Tests
{
    // Jobs over the serial cables, against the device stand-in's units.
    [Collection("units")]
    public class CableTests
    {
        /// <summary>
        /// The shared units of the xUnit collection; a change made by one test lasts into the next
        /// unless it is undone.
        /// </summary>
        readonly StandIn units;
        // The rows the first refresh listed. The jobs that start from a listed unit get them
        // through listViewAdd, as the refresh adds them, instead of a 30-second refresh each.
        static ListViewItem[] listed;

        public CableTests(StandIn units)
        {
            this.units = units;
        }

        static string[] Rows(geminiConfigToolForm form)
        {
            return Ui.Get<ListView>(form, "firmwareESNListView").Items.Cast<ListViewItem>()
                .Select(i => string.Join(" ", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray();
        }

        // Clicks Refresh and waits until it is offered again; returns the highest progress seen.
        static int Refresh(geminiConfigToolForm form)
        {
            // Selecting the serial ports makes Refresh poll the cables.
            Ui.Click(form, "serialPortRadioButton");
            Ui.Click(form, "refreshESNButton");
            Button refresh = Ui.Get<Button>(form, "refreshESNButton");
            ProgressBar bar = Ui.Get<ProgressBar>(form, "progressBar1");
            int most = 0;
            // The bar is sampled on every poll so that its highest value is kept, even though the
            // bar is back at 0 when Refresh is offered again.
            Assert.True(Ui.Until(() => { most = Math.Max(most, bar.Value); return refresh.Visible; }, 120));
            return most;
        }

        static void Keep(geminiConfigToolForm form)
        {
            // Clones the rows because a ListViewItem can belong to only one ListView, and the
            // window that owns the originals is disposed at the end of its test.
            listed = Ui.Get<ListView>(form, "firmwareESNListView").Items.Cast<ListViewItem>().Select(i => (ListViewItem)i.Clone()).ToArray();
        }

        // The main window with the stand-in's units listed and the one with this ESN selected.
        static geminiConfigToolForm Listed(uint esn)
        {
            geminiConfigToolForm form = Ui.MainWindow();
            // The first caller pays for the full refresh; later callers get the same rows without
            // asking the units anything.
            if (listed == null)
            {
                Refresh(form);
                Keep(form);
            }
            else
                foreach (ListViewItem row in listed)
                    Ui.Call(form, "listViewAdd", (ListViewItem)row.Clone());
            // Enables the jobs that talk to a unit directly, so the replayed rows need no refresh
            // to make them usable.
            Ui.Call(form, "talkToDeviceEnable", true);
            Select(form, esn);
            return form;
        }

        // The user's choice of a row (each job that reads a unit clears it).
        static void Select(geminiConfigToolForm form, uint esn)
        {
            // Marks only the row of the given ESN as selected and deselects the rest.
            foreach (ListViewItem row in Ui.Get<ListView>(form, "firmwareESNListView").Items)
                row.Selected = row.Text == esn.ToString();
        }

        // A timer's tick, as when its interval has run out.
        static void Tick(Timer timer)
        {
            // OnTick is protected, so it is called by reflection. The Tick handlers run at once on
            // the calling thread, whatever the interval and whether or not the timer is enabled.
            typeof(Timer).GetMethod("OnTick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(timer, new object[] { EventArgs.Empty });
        }

        // Works a modal test window of type T the way a user does: Start (which stays in its own
        // loop), then, once done holds (drive runs meanwhile; a minute at most), Stop and close;
        // or, with stop false, close while the test runs. Returns a watch started at the close
        // (Stop is pressed if the window is still open 10 s after it).
        static Stopwatch Run<T>(Dialogs dialogs, Func<T, bool> done, Action<T> drive, bool stop = true) where T : Form
        {
            // Set when the Dialogs handler claims the window; until then ticks do nothing.
            T window = null;
            // watch times the run from the moment the window is claimed, for the 60-second cap.
            // closing starts at the close request, and it is what the caller gets back.
            Stopwatch watch = new Stopwatch(), closing = new Stopwatch();
            Timer driver = new Timer { Interval = 200 };
            driver.Tick += delegate
            {
                if (window == null) return;
                // After a close request: stop polling once the window is hidden. If it still shows
                // after 10 s, press Stop. This can only happen with stop false, because the other
                // path stops the driver before the request.
                if (closing.IsRunning)
                {
                    if (!window.Visible) driver.Stop();
                    else if (closing.Elapsed.TotalSeconds >= 10)
                    {
                        driver.Stop();
                        Ui.Click(window, "stopTestButton");
                    }
                    return;
                }
                if (!window.Visible) return;
                // Until done holds or 60 s have passed, each 200 ms tick calls drive, which
                // usually fires the window's own timer.
                if (!done(window) && watch.Elapsed.TotalSeconds < 60)
                {
                    drive(window);
                    return;
                }
                if (stop)
                {
                    driver.Stop();
                    Ui.Click(window, "stopTestButton");
                }
                // Setting DialogResult ends the modal loop, so the job's click in the test
                // returns.
                closing.Start();
                window.DialogResult = DialogResult.Cancel;
            };
            dialogs.Handle = f =>
            {
                // Only a window of type T is claimed; others go on to whatever else Dialogs does
                // with them.
                if (!(f is T)) return false;
                window = (T)f;
                watch.Start();
                // Start is clicked after the handler returns and the modal loop is running,
                // because Start stays in its own loop.
                f.BeginInvoke((Action)(() => Ui.Click(f, "startTestButton")));
                driver.Start();
                return true;
            };
            // Returned before any window exists; it is meant to be read after the click that opens
            // the window has returned.
            return closing;
        }

        [Fact]
        public void Refresh_lists_every_unit_with_its_firmware_and_port_and_reports_the_empty_port()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                Func<string> log = units.LogFromNow();
                // Turned on only for this refresh, and turned off again in the finally block even
                // if the refresh fails.
                Ui.Set(form, "isAuthenticatedForGPS", true);
                int progress;
                try
                {
                    progress = Refresh(form);
                }
                finally
                {
                    Ui.Set(form, "isAuthenticatedForGPS", false);
                }
                string[] rows = Rows(form);
                Assert.Equal(3, rows.Length);
                Assert.Contains(StandIn.B + " 41200 /dev/ttyUSB0 9600", rows);
                Assert.Contains(StandIn.C + " 1814 /dev/ttyUSB1 9600", rows);
                Assert.Contains(StandIn.Solar + " 2.3.4.5 /dev/ttyUSB2 9600", rows);
                Assert.Equal("ESN - (3)", Ui.Get<ColumnHeader>(form, "ESNColumnHeader").Text);
                // Keeps these rows for the Listed calls of later tests.
                Keep(form);
                Assert.True(progress > 0);
                // The bar went above 0 during the refresh and is back at 0 after it.
                Assert.Equal(0, Ui.Get<ProgressBar>(form, "progressBar1").Value);
                Assert.True(Ui.Get<bool>(form, "_areAnySmartOneB"));
                Assert.True(Ui.Get<bool>(form, "_areAnySmartOneC"));
                Assert.True(Ui.Get<GroupBox>(form, "groupBox3").Enabled);
                // The battery (ADC) query goes to the B and C only, not to the Solar.
                Assert.Contains("unit " + StandIn.C + ": <- AA 06 FD", log());
                Assert.DoesNotContain("unit " + StandIn.Solar + ": <- AA 06 FD", log());
                // The refresh also warns that the port and ESN counts differ, which is how the
                // empty port is reported.
                Assert.True(dialogs.WaitFor("does not match number of ESNs", 5), dialogs.Text);
                Assert.True(Ui.Get<ToolStripMenuItem>(form, "readConfigurationFromDeviceToolStripMenuItem").Enabled);
            }
        }

        [Fact]
        public void Abort_search_stops_a_refresh_under_way()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                Func<string> log = units.LogFromNow();
                Ui.Click(form, "refreshESNButton");
                ListView list = Ui.Get<ListView>(form, "firmwareESNListView");
                // Abort is clicked as soon as one row is listed; the log check below shows the
                // Solar's port was never reached.
                Assert.True(Ui.Until(() => list.Items.Count == 1, 30));
                Ui.Click(form, "abortSearchButton");
                Button refresh = Ui.Get<Button>(form, "refreshESNButton");
                Assert.True(Ui.Until(() => refresh.Visible, 10));
                Ui.Pump(1);
                // Still one row after the abort settles, so the refresh added nothing more.
                Assert.Single(list.Items);
                Assert.DoesNotContain("unit " + StandIn.Solar, log());
                Assert.Empty(dialogs.Seen);
            }
        }

        [Fact]
        public void Read_configuration_fills_the_form_from_the_unit_with_the_Solar_bytes()
        {
            // Reporting every 2 days, speed and heading on, pin power and wetted input 1.
            units.Send("set " + StandIn.Solar + " 43 11 03 3C 78 0A 14 00 00 00 00 00 00 0B 40" + string.Concat(Enumerable.Repeat(" 00", 22)));
            // With the 0x43 bytes above, interval bytes 12–13 are 0x0B40 = 2880 minutes, which
            // daysNUD shows as 2 days. 0xCF = 01 and 0xCD = 05 (bit 1 clear, so not beaconing)
            // give wetted input 1 and pin power.
            units.Send("set " + StandIn.Solar + " CF 01");
            units.Send("set " + StandIn.Solar + " CD 05");
            try
            {
                using (Dialogs dialogs = new Dialogs())
                using (geminiConfigToolForm form = Listed(StandIn.Solar))
                {
                    // Claims only the Please wait box; no other window is taken by this handler.
                    dialogs.Handle = f => Dialogs.TextOf(f).Contains("Please wait");
                    Func<string> log = units.LogFromNow();
                    Ui.Click(form, "readConfigurationFromDeviceToolStripMenuItem");
                    // The query for block 0xCD shows the read went as far as the power/pin flags.
                    Assert.Contains("unit " + StandIn.Solar + ": <- AA 05 CD 30 D9", log());
                    Assert.Equal(2, Ui.Get<NumericUpDown>(form, "daysNUD").Value);
                    Assert.True(Ui.Get<CheckBox>(form, "speedAndHeadingCheckbox").Checked);
                    Assert.True(Ui.Get<CheckBox>(form, "powerOnOffCheckbox").Checked);
                    Assert.True(Ui.Get<RadioButton>(form, "wettedContactRadioButtonInput1").Checked);
                    Assert.False(Ui.Get<RadioButton>(form, "wettedContactRadioButtonInput2").Checked);
                    Assert.True(Ui.Get<Button>(form, "programButton").Enabled);
                    Assert.DoesNotContain("Error", dialogs.Text);
                }
            }
            finally
            {
                // Restores the default interval 05 A0 = 1440 minutes and clears both flag blocks.
                units.Send("set " + StandIn.Solar + " 43 11 03 3C 78 0A 14 00 00 00 00 00 00 05 A0" + string.Concat(Enumerable.Repeat(" 00", 22)));
                units.Send("set " + StandIn.Solar + " CF 00");
                units.Send("set " + StandIn.Solar + " CD 00");
            }
        }

        [Fact]
        public void Load_statistical_information_shows_the_units_state_in_the_diagnostic_window()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Listed(StandIn.B))
            {
                dialogs.Handle = f => Dialogs.TextOf(f).Contains("Please wait");
                Ui.Click(form, "loadStatisticalInformationToolStripMenuItem");
                // Single also fails if the statistics window appeared twice or not at all.
                string stats = dialogs.Seen.Single(s => s.StartsWith("statsForm"));
                Assert.Contains("Diagnostic Information for ESN - " + StandIn.B, stats);
                Assert.Contains("ONE is in the At Rest Interval", stats);
                // The 35 seconds is the fixed byte 7 (35) of the state reply built by Unit.State.
                Assert.Contains("0 min(s), 35 second(s)", stats);
                // The default block 0x48 starts FF FF, which State copies into the first
                // accumulate field; the window reports it as disabled.
                Assert.Contains("Input 1 Accumulation Time Disabled", stats);
            }
        }

        [Fact]
        public void Vibration_sensor_test_shows_and_updates_the_readings_until_stopped()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Listed(StandIn.B))
            {
                string text = null;
                // The first run is done once the second reading line shows; until then each poll
                // fires vibTimer at once instead of waiting for it.
                Run<vibSensorTestingForm>(dialogs, f =>
                {
                    text = Ui.Get<RichTextBox>(f, "vibOutRichTextBox").Text;
                    return text.Contains("\n2 - ");
                }, f => Tick(Ui.Get<Timer>(f, "vibTimer")));
                Ui.Click(form, "testVibrationSensorSensitivityToolStripMenuItem");
                // Both readings lie between 20 and 23, from the Unit's Vibration 20 plus a random
                // 0 to 3.
                Assert.Matches("Test Started\n1 - 2[0-3]\n2 - 2[0-3]", text);
                // Closing the test window leaves the main window open.
                Assert.True(form.Visible);
                // Closing the window while the (untimed) test runs ends the test and closes it.
                Stopwatch closing = Run<vibSensorTestingForm>(dialogs, f => Ui.Get<RichTextBox>(f, "vibOutRichTextBox").Text.Contains("Test Started"), f => { }, false);
                Ui.Click(form, "testVibrationSensorSensitivityToolStripMenuItem");
                // closing starts at the close request. Finishing within 5 s shows that the close
                // itself ended the running test, before Run's 10-second fallback pressed Stop.
                Assert.InRange(closing.Elapsed.TotalSeconds, 0, 5);
            }
        }

        [Fact]
        public void Engineering_queries_show_the_units_readings()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Listed(StandIn.C))
            {
                string text = null;
                // Done when CurrentTemp has appeared twice, once from Start's readings and once
                // from a tick that drive fires.
                Run<Test2Form>(dialogs, f =>
                {
                    text = Ui.Get<RichTextBox>(f, "vibOutRichTextBox").Text;
                    return Regex.Matches(text, "adc CurrentTemp").Count == 2;
                }, f => Tick(Ui.Get<Timer>(f, "testTimer")));
                // Calls the menu handler directly; it returns when Run has closed the Test2Form.
                Ui.Call(form, "test2ToolStripMenuItem_Click", null, EventArgs.Empty);
                // Start's queries, then the timer's: 0x12, 0x18 and the readings (0x17) again.
                Assert.Matches(@"^Test Started\nadc HighLoad 3\.54\d*\nadc LowLoad 3\.44\d*\nadc EvalTemp 25 \*\* 19 00\nadc BattThresh 3\.09\d*\n"
                    + @"adc CurrentVoltage 3\.59\d*\nadc CurrentTemp 23 \*\* 17 00\n\nAA0512, AA 2A 12 00 ", text);
                // Zero-filled blocks give the reply lengths: 0x12 is 37 bytes, so AA 2A (42), and
                // 0x18 is 21 bytes, so AA 1A (26). The readings trace from block 0x17, e.g. 3.6 V
                // is stored as (3.6/30 + 0.45) × 65536 = 37355 after truncation, which reads back
                // as 3.5998, shown as 3.59.
                Assert.Equal(2, Regex.Matches(text, "AA0518, AA 1A 18 00 ").Count);
                // Two CurrentTemp lines of 23 °C (23 × 256 = 0x1700): Start's readings and the
                // tick's.
                Assert.Equal(2, Regex.Matches(text, "adc CurrentTemp 23 ").Count);
            }
        }

        [Fact]
        public void Engineering_queries_end_on_a_silent_unit_start_again_and_end_when_the_window_is_closed()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Listed(StandIn.C))
            {
                // The window tests the unit of its first row.
                string unit = Ui.Get<ListView>(form, "firmwareESNListView").Items[0].Text;
                // afterSilence records the text, the cursor and whether Start is enabled, at the
                // first Test Done from the muted unit.
                string text = null, afterSilence = null;
                // The first run meets a silent unit; the second, started again on a unit that
                // answers, is run until a tick's readings show, then the window is closed.
                Stopwatch closing = Run<Test2Form>(dialogs, f =>
                {
                    text = Ui.Get<RichTextBox>(f, "vibOutRichTextBox").Text;
                    // afterSilence is set here, so the unmute and the second Start happen only on
                    // the first Test Done poll.
                    if (afterSilence == null && text.Contains("Test Done"))
                    {
                        // The three checks are joined with | so that the single assert below can
                        // compare them.
                        afterSilence = text + "|" + (f.Cursor == Cursors.Default) + "|" + Ui.Get<Button>(f, "startTestButton").Enabled;
                        units.Send("mute " + unit + " off");
                        f.BeginInvoke((Action)(() => Ui.Click(f, "startTestButton")));
                    }
                    // Only the second run's text can end the wait: the silent run's text has a
                    // blank line after Test Started, so StartsWith fails for it.
                    return text.StartsWith("Test Started\nadc") && (Regex.Matches(text, "adc CurrentTemp").Count == 2 || text.Contains("Test Done"));
                }, f => { if (text.StartsWith("Test Started\nadc")) Tick(Ui.Get<Timer>(f, "testTimer")); }, false);
                // Wraps Run's handler so that the confirmation shown on closing a running test is
                // answered Yes, while the test window itself still goes to Run.
                Func<Form, bool> start = dialogs.Handle;
                dialogs.Handle = f =>
                {
                    if (!Dialogs.TextOf(f).Contains("All readings will be lost")) return start(f);
                    f.DialogResult = DialogResult.Yes;
                    return true;
                };
                // Muted only after the handlers are set up, so the first Start meets a silent
                // unit.
                units.Send("mute " + unit + " on");
                try
                {
                    Ui.Call(form, "test2ToolStripMenuItem_Click", null, EventArgs.Empty);
                }
                finally
                {
                    units.Send("mute " + unit + " off");
                }
                Assert.True(afterSilence != null, dialogs.Text + "\n" + text);
                // The silent run printed no readings, put the cursor back and enabled Start again.
                Assert.Equal("Test Started\n\nTest Done|True|True", afterSilence);
                // Exactly one error box for the silent unit, none for the second run.
                Assert.Single(dialogs.Seen, s => s.StartsWith("MessageBoxForm: Error"));
                Assert.Equal(2, Regex.Matches(text, "adc CurrentTemp 23 ").Count);
                // Closing the window while the second run was going ended it within 5 s.
                Assert.InRange(closing.Elapsed.TotalSeconds, 0, 5);
            }
        }

        [Fact]
        public void A_unit_that_stops_answering_or_garbles_its_replies_is_reported()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Listed(StandIn.C))
            {
                dialogs.Handle = f => Dialogs.TextOf(f).Contains("Please wait");
                // With the C silent, the read stops at its first step, the ESN query.
                units.Send("mute " + StandIn.C + " on");
                try
                {
                    Ui.Click(form, "readConfigurationFromDeviceToolStripMenuItem");
                }
                finally
                {
                    units.Send("mute " + StandIn.C + " off");
                }
                Assert.True(dialogs.WaitFor("Query ESN Command failed", 5), dialogs.Text);
                // Selects the C again because the failed read cleared the selection.
                Select(form, StandIn.C);
                // corrupt makes the Unit flip every bit of the last CRC byte in each reply, so the
                // 0x44 state reply fails its check.
                units.Send("corrupt " + StandIn.C + " on");
                try
                {
                    Ui.Click(form, "loadStatisticalInformationToolStripMenuItem");
                }
                finally
                {
                    units.Send("corrupt " + StandIn.C + " off");
                }
                Assert.True(dialogs.WaitFor("CRC Error -> 0x44", 5), dialogs.Text);
                Assert.DoesNotContain(dialogs.Seen, s => s.StartsWith("statsForm"));
                // The message window used for the error is not left showing.
                Assert.False(Ui.Get<Form>(form, "newMessageMessBox").Visible);
            }
        }

        [Fact]
        public void Refresh_reads_each_firmware_reply_length_and_takes_a_B_that_refuses_the_hardware_query_by_its_ESN()
        {
            // A C answering 8 bytes (with a release number), a unit in the C range that refuses
            // the hardware query as an old B does (9 bytes), and a B answering 7 bytes: each row
            // shows its own unit's version, nothing of the one before.
            units.Start("2600124:C:18.14.3 2600125:B:18.10.1.7 2100124:B:4.12");
            try
            {
                using (Dialogs dialogs = new Dialogs())
                using (geminiConfigToolForm form = Ui.MainWindow())
                {
                    Refresh(form);
                    Assert.Equal(new[] { "2600124 18143 /dev/ttyUSB0 9600", "2600125 1810 /dev/ttyUSB1 9600", "2100124 41200 /dev/ttyUSB2 9600" }, Rows(form));
                    // The unit that refused the hardware query counts as a B.
                    Assert.True(Ui.Get<bool>(form, "_areAnySmartOneB"));
                    Assert.Empty(dialogs.Seen);
                }
            }
            finally
            {
                units.Start("--empty");
            }
        }

        [Fact]
        public void Refresh_retry_pass_lists_a_late_C_without_unlocking_GPS_and_counts_no_unit_that_keeps_failing()
        {
            // A C whose first reply is garbled is listed by the retry pass: the continuous GPS
            // group stays locked (shown and disabled, as opening a file with the mode on leaves it
            // without the code). A C whose replies stay garbled is not counted as found.
            units.Start(StandIn.C + ":C");
            try
            {
                using (Dialogs dialogs = new Dialogs())
                using (geminiConfigToolForm form = Ui.MainWindow())
                {
                    // Shows the options tab and sets the GPS group shown but disabled; the retry
                    // pass must leave it that way.
                    Ui.Get<TabControl>(form, "MineControl1").SelectedTab = Ui.Get<TabPage>(form, "optionsTabPage");
                    GroupBox gps = Ui.Get<GroupBox>(form, "groupBox3");
                    gps.Visible = true;
                    gps.Enabled = false;
                    Func<string> log = units.LogFromNow();
                    units.Send("corrupt " + StandIn.C + " on");
                    Ui.Click(form, "serialPortRadioButton");
                    Ui.Click(form, "refreshESNButton");
                    // Replies stay garbled until the C has been asked for its ESN (AA 05 01 50 D5,
                    // the five-byte 0x01 query), so that first exchange fails and only the retry
                    // pass can list the unit.
                    Assert.True(Ui.Until(() => log().Contains("unit " + StandIn.C + ": <- AA 05 01 50 D5"), 30));
                    units.Send("corrupt " + StandIn.C + " off");
                    Assert.True(Ui.Until(() => Ui.Get<Button>(form, "refreshESNButton").Visible, 120));
                    Assert.Equal(new[] { StandIn.C + " 1814 /dev/ttyUSB0 9600" }, Rows(form));
                    // Listing the C on retry does not enable the GPS group.
                    Assert.False(gps.Enabled);
                    // With every reply garbled, the retry fails too: no rows, and the none-found
                    // message.
                    units.Send("corrupt " + StandIn.C + " on");
                    Refresh(form);
                    Assert.Empty(Rows(form));
                    Assert.True(dialogs.WaitFor("No connected SMARTONEs found", 5), dialogs.Text);
                }
            }
            finally
            {
                units.Start("--empty");
            }
        }

        [Fact]
        public void Esn_ranges_give_the_families()
        {
            // A bare form is enough here, because only its ESN checks are called.
            using (geminiConfigToolForm form = new geminiConfigToolForm())
            {
                // The ends of each range and their neighbours, as in Unit.FamilyOf. The Solar
                // ranges include their ends, while the C ranges are open, so 4300000 and 4399999
                // fall to B.
                uint[] solar = { 0, 2370000, 2379999, 3300000, 3399999, 4500340, 4600999 };
                uint[] c = { 2600000, 2699999, 4300001, 4399998 };
                uint[] b = { 2369999, 2380000, 2599999, 2700000, 3299999, 3400000, 4300000, 4399999, 4500339, 4601000 };
                Assert.All(solar, e => Assert.True(form.isSmartOneSolar(e) && !form.isSmartOneC(e), e.ToString()));
                Assert.All(b, e => Assert.False(form.isSmartOneSolar(e) || form.isSmartOneC(e), e.ToString()));
                // isSmartOneC records a C in _areAnySmartOneC. The flag is still false after only
                // Solar and B values, and true once C values have been checked.
                Assert.False(form._areAnySmartOneC);
                Assert.All(c, e => Assert.True(form.isSmartOneC(e) && !form.isSmartOneSolar(e), e.ToString()));
                Assert.True(form._areAnySmartOneC);
            }
        }
    }
}
