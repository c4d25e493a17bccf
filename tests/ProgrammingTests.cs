/*
 * Tests cable programming, the programming history and device testing from the main window against
 * the shared StandIn units. Listed adds rows and then calls refreshESNsDone, Configure sets a
 * fixed tracking configuration, and Program opens the programming dialog and waits until it
 * finishes and the main window's programming flag clears. Assertions compare the frames each unit
 * logged (via Written and Hex) with the byte arrays ProgrammingData exposes. They also read the
 * History.thist2 lines added since the test began. Muting a unit through units.Send makes it
 * silent, and each test that does so unmutes it in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SMARTONEB.Tests
{
    // Programming the listed units over the cable (Program button), the programming history it
    // writes (File > Open Programming History), and the device testing screen (Tools).
    [Collection("units")]
    public class ProgrammingTests
    {
        /// <summary>
        /// The program appends one comma-separated line to this file per programmed unit; tests
        /// count its lines before and after instead of clearing it.
        /// </summary>
        const string History = "C:/Taltevia/Files/History.thist2";
        readonly StandIn units;

        public ProgrammingTests(StandIn units)
        {
            this.units = units;
        }

        /// <summary>
        /// One listing row per default unit: ESN, firmware, port and a 9600 fourth column, the same
        /// shape FirmwareTests uses.
        /// </summary>
        static readonly string[] RowB = { StandIn.B.ToString(), "41200", "/dev/ttyUSB0", "9600" },
            RowC = { StandIn.C.ToString(), "1814", "/dev/ttyUSB1", "9600" },
            RowSolar = { StandIn.Solar.ToString(), "50100", "/dev/ttyUSB2", "9600" };

        // The main window listing the rows over the cable (or the connection given), as a refresh ends.
        static geminiConfigToolForm Listed(params string[][] rows)
        {
            return Listed("serialPortRadioButton", rows);
        }

        static geminiConfigToolForm Listed(string mode, params string[][] rows)
        {
            geminiConfigToolForm form = Ui.MainWindow();
            Ui.Click(form, mode);
            foreach (string[] row in rows)
                Ui.Call(form, "listViewAdd", new ListViewItem(row));
            // Unlike the FirmwareTests helper, this one calls refreshESNsDone after adding the
            // rows, so the Program and refresh controls are in their after-refresh state.
            Ui.Call(form, "refreshESNsDone");
            return form;
        }

        // Tracking with motion reporting, one interval of 2 h 30 min, input 1 reporting when it opens.
        static void Configure(geminiConfigToolForm form)
        {
            Ui.Click(form, "wMotionReportingRadioButton");
            Ui.Click(form, "clearButton");
            // Two hours and thirty minutes is 2 × 60 + 30 = 150 minutes; the main test expects
            // bytes 0x00, 150 at offsets 15–16 of the operation config.
            Ui.Get<NumericUpDown>(form, "hoursNUD").Value = 2;
            Ui.Get<NumericUpDown>(form, "minsNUD").Value = 30;
            Ui.Click(form, "addButton");
            Ui.Click(form, "input1ChangeState_EnabledCheckBox");
            Ui.Click(form, "input1OpensRadioButton");
        }

        static string[] Rows(Form f)
        {
            // Each entry is the ESN followed by the status in sub-item 3, for example "2100123
            // Programmed".
            return Ui.Get<ListView>(f, "unitsListView").Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[3].Text).ToArray();
        }

        // Clicks Program and waits in the programming dialog until it is done; its rows.
        static string[] Program(geminiConfigToolForm form, Dialogs dialogs, Action<Form> whileOpen = null)
        {
            string[] rows = null;
            dialogs.Work<programmingGeminisForm>(() => Ui.Click(form, "programButton"), dialog =>
            {
                // The callback runs inside the open dialog, before the wait, so a test can check
                // state or change a unit during programming.
                whileOpen?.Invoke(dialog);
                // The wait is up to 90 seconds for the Close button to be enabled; on a timeout,
                // the message lists the dialog's rows.
                Assert.True(Ui.Until(() => Ui.Get<Button>(dialog, "closeButton").Enabled, 90), string.Join("\n", Rows(dialog)));
                // The rows are read here because Work closes the dialog right after the body
                // returns.
                rows = Rows(dialog);
            });
            // The main window's timer takes the done flag and enables the window again.
            Assert.True(Ui.Until(() => !ProgrammingStatus.GetProgrammingStatus(), 5));
            return rows;
        }

        static string[] HistoryLines()
        {
            // A missing file counts as zero lines, and blank lines are dropped so the before and
            // after counts match.
            return File.Exists(History) ? File.ReadAllLines(History).Where(l => l != "").ToArray() : new string[0];
        }

        // The frames other than ESN queries a unit received, in hex as the stand-in logs them.
        static string[] Written(string log, uint esn)
        {
            // The prefix marks lines for frames that this ESN received; the frame hex follows it.
            string mark = "unit " + esn + ": <- ";
            return log.Split('\n').Where(l => l.Contains(mark)).Select(l => l.Substring(l.IndexOf(mark) + mark.Length).Trim())
                .Where(f => !f.StartsWith("AA 05 01")).ToArray();
        }

        static string Hex(byte[] frame)
        {
            // BitConverter joins the bytes with dashes, for example "AA-05-01"; replacing the
            // dashes gives the spaced form the log uses.
            return BitConverter.ToString(frame).Replace('-', ' ');
        }

        [Fact]
        public void Program_writes_each_unit_the_frames_of_its_family_and_a_history_line()
        {
            Func<string> log = units.LogFromNow();
            // The number of lines before the run is recorded, so only the lines this run adds are
            // checked.
            int before = HistoryLines().Length;
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Listed(RowB, RowC, RowSolar))
            {
                Configure(form);
                ToolStripMenuItem testing = Ui.Get<ToolStripMenuItem>(form, "deviceTestingToolStripMenuItem");
                // While the programming dialog is open, the Device Testing menu item must be
                // disabled; afterwards it must be enabled again.
                string[] rows = Program(form, dialogs, dialog => Assert.False(testing.Enabled));
                Assert.True(testing.Enabled);
                Assert.True(Ui.Get<Button>(form, "programButton").Enabled);
                Assert.True(Ui.Get<Button>(form, "refreshESNButton").Visible);
                Assert.Equal(new[] { StandIn.B + " Programmed", StandIn.C + " Programmed", StandIn.Solar + " Programmed" }, rows);

                // These are the frames the program built from the form, read back so the expected
                // log text matches them byte for byte.
                byte[] op = ProgrammingData.GetOpCfg(), motB = ProgrammingData.GetMotCfg(), motC = ProgrammingData.GetMotCfgC();
                Assert.Equal(new byte[] { 0x00, 150 }, op.Skip(15).Take(2));
                // The test requires the low two bits of byte 9 to equal 2, and bit 7 of byte 13 of
                // both motion configs to be set.
                Assert.Equal(0x02, op[9] & 0x03);
                Assert.Equal(0x80, motB[13] & 0x80);
                Assert.Equal(0x80, motC[13] & 0x80);
                // Because the B and C motion configs differ, checking which one each unit received
                // tells the families apart.
                Assert.NotEqual(Hex(motB), Hex(motC));
                string[] common = { Hex(ProgrammingData.GetAccumCountCfg()), Hex(ProgrammingData.GetAccConfig()) };
                string l = log();
                // Unit B receives the operation config, the B motion config, then the two common
                // frames, in that order.
                Assert.Equal(new[] { Hex(op), Hex(motB) }.Concat(common), Written(l, StandIn.B));
                Assert.Equal(new[] { Hex(op), Hex(motC) }.Concat(common).Concat(new[] { Hex(ProgrammingData.GetUserConfigurationPositionCheck()) }), Written(l, StandIn.C));
                // The Solar unit receives the C motion config, then speed/heading and power on/off
                // frames after the common ones.
                Assert.Equal(new[] { Hex(op), Hex(motC) }.Concat(common)
                    .Concat(new[] { Hex(ProgrammingData.GetSpeedAndHeadingConfig()), Hex(ProgrammingData.GetPowerOnOffConfig()) }), Written(l, StandIn.Solar));
                Assert.DoesNotContain("no reply", l);

                string[] added = HistoryLines().Skip(before).ToArray();
                // History fields 0, 3 and 4 must equal each row's ESN, firmware and port, in
                // listing order.
                Assert.Equal(new[] { RowB, RowC, RowSolar }.Select(r => r[0] + "," + r[1] + "," + r[2]), added.Select(a => a.Split(',')[0] + "," + a.Split(',')[3] + "," + a.Split(',')[4]));
                // Field 5 must start with "AC" followed by the operation config bytes 3–38 (36
                // bytes) as hex with no spaces.
                Assert.All(added, a => Assert.StartsWith("AC" + Hex(op.Skip(3).Take(36).ToArray()).Replace(" ", ""), a.Split(',')[5]));
            }
        }

        [Fact]
        public void Continuous_gps_is_refused_while_a_listed_unit_is_not_a_smartone_c()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Listed(RowB, RowC))
            {
                // The refresh probed the SmartOne C last; a file with continuous GPS on was opened
                // and its Options tab is shown.
                Ui.Set(form, "myESNVariable", StandIn.C);
                Ui.Get<TabControl>(form, "MineControl1").SelectedTab = Ui.Get<TabPage>(form, "optionsTabPage");
                Ui.Get<GroupBox>(form, "groupBox3").Visible = true;
                Ui.Get<CheckBox>(form, "checkBoxContinousGPSMode").Checked = true;
                Ui.Click(form, "programButton");
                Assert.True(dialogs.WaitFor("Please disconnect all Non-SmartOne C devices", 5), dialogs.Text);
            }
        }

        [Fact]
        public void A_unit_that_stops_answering_is_reported_failed_and_the_next_is_still_programmed()
        {
            Func<string> log = units.LogFromNow();
            int before = HistoryLines().Length;
            try
            {
                using (Dialogs dialogs = new Dialogs())
                using (geminiConfigToolForm form = Listed(RowC, RowB))
                {
                    // Unit C is listed first and muted once programming starts, so the test also
                    // shows that unit B, after it, is still programmed.
                    string[] rows = Program(form, dialogs, dialog => units.Send("mute " + StandIn.C + " on"));
                    Assert.StartsWith(StandIn.C + " Failed", rows[0]);
                    Assert.Equal(StandIn.B + " Programmed", rows[1]);
                }
                // Every frame C received must be logged as muted with no reply.
                Assert.Empty(Written(log(), StandIn.C).Where(f => !f.EndsWith("(muted, no reply)")));
                // B receives four frames: the operation config, its motion config and the two
                // common frames.
                Assert.Equal(4, Written(log(), StandIn.B).Length);
                // Only B gets a history line; the failed unit C adds none.
                Assert.Equal(new[] { StandIn.B.ToString() }, HistoryLines().Skip(before).Select(a => a.Split(',')[0]));
            }
            finally
            {
                // Unmuting in finally leaves C answering for later tests even if an assertion
                // fails.
                units.Send("mute " + StandIn.C + " off");
            }
        }

        [Fact]
        public void Open_from_history_fills_the_form_with_the_configuration_a_unit_was_programmed_with()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Listed(RowB))
            {
                Configure(form);
                Program(form, dialogs);
                ListBox intervals = Ui.Get<ListBox>(form, "timeIntervalListBox");
                Assert.Equal("00 days, 02 hours, 30 minutes", intervals.Items.Cast<object>().Single());
                // Answering Yes accepts the confirmation the new-default command shows, so the
                // form resets to 12 hours without motion reporting.
                dialogs.Answer = DialogResult.Yes;
                Ui.Click(form, "newDefaultConfigurationToolStripMenuItem");
                Assert.Equal("00 days, 12 hours, 00 minutes", intervals.Items.Cast<object>().Single());
                Assert.False(Ui.Get<RadioButton>(form, "wMotionReportingRadioButton").Checked);

                string[] listed = null;
                dialogs.Work<programmingHistoryForm>(() => Ui.Click(form, "openProgrammingHistoryToolStripMenuItem"), history =>
                {
                    ListView list = Ui.Get<ListView>(history, "programmingHistoryListView");
                    listed = list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                    // The last item is the line this test just wrote, so loading it should restore
                    // the 2 h 30 min configuration.
                    list.Items[list.Items.Count - 1].Selected = true;
                    Ui.Click(history, "LoadFromHistoryButton");
                });
                // The history window lists the first field (ESN) of every history line, in file
                // order.
                Assert.Equal(HistoryLines().Select(a => a.Split(',')[0]), listed);
                Assert.Equal("00 days, 02 hours, 30 minutes", intervals.Items.Cast<object>().Single());
                Assert.True(Ui.Get<RadioButton>(form, "wMotionReportingRadioButton").Checked);
                Assert.True(Ui.Get<RadioButton>(form, "input1OpensRadioButton").Checked);
                Assert.DoesNotContain("invalid", dialogs.Text);
            }
        }

        [Theory]
        [InlineData("serialPortRadioButton")]
        [InlineData("bluetoothRadioButton")]
        public void Device_testing_marks_the_units_that_answer_passed_and_a_silent_one_failed(string mode)
        {
            string[][] rows = new[] { RowB, RowC, RowSolar };
            if (mode == "bluetoothRadioButton")
                rows = rows.Select(r => new[] { r[0], "1.2.3.4", "/dev/ttyACM0", "CONNECTABLE" }).ToArray();
            try
            {
                using (Dialogs dialogs = new Dialogs())
                using (geminiConfigToolForm form = Listed(mode, rows))
                {
                    // With B muted, the test expects B to fail and the other two units to pass.
                    units.Send("mute " + StandIn.B + " on");
                    string[] results = null;
                    bool mainHidden = false;
                    dialogs.Work<deviceTestingForm>(() => Ui.Click(form, "deviceTestingToolStripMenuItem"), testing =>
                    {
                        // Checked from inside the testing form, because the main window is hidden
                        // only while that form is open.
                        mainHidden = !form.Visible;
                        Ui.Click(testing, "testButton");
                        // The Test button being enabled again shows that the run finished; up to
                        // 60 seconds are allowed.
                        Assert.True(Ui.Until(() => Ui.Get<Button>(testing, "testButton").Enabled, 60));
                        results = Rows(testing);
                    });
                    Assert.True(mainHidden);
                    Assert.Equal(new[] { StandIn.B + " Failed", StandIn.C + " Passed", StandIn.Solar + " Passed" }, results);
                    // The main window is shown again once the testing form closes.
                    Assert.True(form.Visible);
                }
            }
            finally
            {
                // Unmuting in finally leaves B answering for later tests.
                units.Send("mute " + StandIn.B + " off");
            }
        }
    }
}
