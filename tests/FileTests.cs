/*
 * Drives the main form end to end: settings are entered, saved, and loaded back through File >
 * Open, a drag and drop, or a command-line path. Reports are saved as RTF and printed to PDF. Each
 * step sets the Handle predicate of a Dialogs object, which the helpers fill with Accept to type a
 * path and click OK; messages are checked with WaitFor or by scanning Seen. Record builds variants
 * of the Saved bytes with a freshly computed CRC-24, so a test can alter one field and have only
 * that change judged. The Settings string condenses the form's state, so one comparison tells
 * whether a load took effect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SMARTONEB.Tests
{
    // Configuration files: File > Save and File > Open, a file dropped on the window or named on
    // the command line, and the rules the loaders rest on.
    public class FileTests : IDisposable
    {
        /// <summary>
        /// xUnit runs each test on a new instance, so each test gets its own uniquely named temp
        /// folder; Dispose deletes that folder recursively along with the files written there.
        /// </summary>
        readonly string Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "filetests-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }

        /// <summary>
        /// Answers the platform's file and print dialogs as a user does: the path typed as the
        /// file name (file dialogs), then OK. Later, so a box the answer opens is answered too.
        /// </summary>
        static bool Accept(Form f, string path)
        {
            // Only the platform's DialogForm is answered; returning false for any other form lets
            // a caller's predicate try its other cases.
            if (f.GetType().Name != "DialogForm") return false;
            // BeginInvoke queues the typing and the click on the dialog's message loop and returns
            // at once, so Accept returns true before the dialog has closed.
            f.BeginInvoke((Action)delegate
            {
                // The print dialog has no file-name box, so only OK is clicked there.
                if (f.Text != "Print")
                    All(f).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                f.AcceptButton.PerformClick();
            });
            return true;
        }

        static IEnumerable<Control> All(Control c)
        {
            // The walk is depth-first and lazy: each child is yielded before its own descendants,
            // recursing through every level.
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child)) yield return grandChild;
            }
        }

        static string Settings(geminiConfigToolForm form)
        {
            // Interval items are joined with '|' and three option states are appended; one 6-hour
            // interval with all three options on gives SavedSettings.
            return string.Join("|", Ui.Get<ListBox>(form, "timeIntervalListBox").Items.Cast<object>())
                + " motion " + Ui.Get<RadioButton>(form, "wMotionReportingRadioButton").Checked
                + " s&h " + Ui.Get<CheckBox>(form, "speedAndHeadingCheckbox").Checked
                + " wet1 " + Ui.Get<RadioButton>(form, "wettedContactRadioButtonInput1").Checked;
        }

        // What File > Save wrote for tracking with motion reporting, a 6-hour interval, speed and
        // heading, and input 1 wetted; and those settings as the form shows them.
        static readonly byte[] Saved = Bluetooth.Utils.ByteUtil.StringToByteArray(
            "AC11033C780A14000000000000016800000000000000000000000000000000000000000000000AA8C005A000000000B005" +
            "05C800C800000AA8C005A000000000900505C800C80000000000000000000000000000000000200208020001040170E1E3");
        const string SavedSettings = "00 days, 06 hours, 00 minutes motion True s&h True wet1 True";
        /// <summary>
        /// This is what a fresh window shows: one 12-hour interval with the three options off. A
        /// refused load must leave the form in this state.
        /// </summary>
        const string Defaults = "00 days, 12 hours, 00 minutes motion False s&h False wet1 False";

        /// <summary>A copy of the saved record with the changes, its CRC-24 over the first crcOver bytes.</summary>
        string Record(string name, Action<byte[]> change, int length = 98, int crcOver = 95)
        {
            byte[] record = new byte[length];
            // Copies min(length, Saved.Length) bytes, so a shorter record is Saved cut short, and
            // any bytes past Saved's end stay zero.
            Array.Copy(Saved, record, Math.Min(length, Saved.Length));
            // The change runs before the CRC is computed, so an edited field still passes the
            // checksum and only the loader's other checks can refuse it.
            change(record);
            uint crc = CRCFunctions.CalcCRC24(record, (ushort)crcOver);
            // The CRC is stored low byte first at crcOver..crcOver+2, overwriting what Saved held
            // there; for example, length 95 with crcOver 92 puts it at 92..94.
            record[crcOver] = (byte)crc; record[crcOver + 1] = (byte)(crc >> 8); record[crcOver + 2] = (byte)(crc >> 16);
            string path = Path.Combine(Folder, name);
            File.WriteAllBytes(path, record);
            return path;
        }

        /// <summary>File > Open Configuration with the file chosen in its dialog.</summary>
        static void Open(geminiConfigToolForm form, Dialogs dialogs, string path)
        {
            // The predicate claims the form's wait box as well as the open dialog, which is
            // answered with the path.
            Form wait = Ui.Get<Form>(form, "newMessageMessBox");
            dialogs.Handle = f => f == wait || Accept(f, path);
            Ui.Click(form, "loadConfigurationToolStripMenuItem");
            Ui.Pump(0.3);
        }

        /// <summary>The file dragged onto the window and dropped.</summary>
        static void Drop(geminiConfigToolForm form, Dialogs dialogs, string path)
        {
            Form wait = Ui.Get<Form>(form, "newMessageMessBox");
            dialogs.Handle = f => f == wait;
            // Builds a FileDrop data object holding the one path, with no keys or position, all
            // effects allowed, and the effect starting at None.
            DragEventArgs e = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { path }), 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
            Ui.Call(form, "OnDragEnter", e);
            // Drag-enter must set the effect to Move; the same args then go to the drop handler.
            Assert.Equal(DragDropEffects.Move, e.Effect);
            Ui.Call(form, "OnDragDrop", e);
            Ui.Pump(0.3);
        }

        [Fact]
        public void Saved_configuration_opens_again_into_a_reset_form()
        {
            string path = Path.Combine(Folder, "saved.gcfg4");
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                // Sets motion reporting, speed and heading, a single 6-hour interval in place of
                // the default, and input 1 wetted.
                Ui.Click(form, "wMotionReportingRadioButton");
                Ui.Click(form, "speedAndHeadingCheckbox");
                Ui.Click(form, "clearButton");
                Ui.Get<NumericUpDown>(form, "hoursNUD").Value = 6;
                Ui.Click(form, "addButton");
                Ui.Click(form, "wettedContactRadioButtonInput1");
                Assert.Equal(SavedSettings, Settings(form));
                dialogs.Handle = f => Accept(f, path);
                Ui.Click(form, "saveConfigurationToolStripMenuItem");
                // Byte-for-byte equality with Saved pins the file layout that the other tests
                // alter.
                Assert.Equal(Saved, File.ReadAllBytes(path));

                dialogs.Answer = DialogResult.Yes;
                Ui.Click(form, "newDefaultConfigurationToolStripMenuItem");
                // Confirms the reset changed the form, so a match after Open shows the file
                // restored it.
                Assert.NotEqual(SavedSettings, Settings(form));
                Open(form, dialogs, path);
                Assert.Equal(SavedSettings, Settings(form));
            }
        }

        [Fact]
        public void File_dropped_on_the_window_fills_the_form()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                // A record with no change is Saved with its CRC recomputed over bytes 0..94.
                Drop(form, dialogs, Record("dropped.gcfg4", r => { }));
                Assert.Equal(SavedSettings, Settings(form));
            }
        }

        [Fact]
        public void File_named_on_the_command_line_fills_the_form()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow(Record("started.gcfg4", r => { })))
            {
                Assert.Equal(SavedSettings, Settings(form));
            }
        }

        [Fact]
        public void File_with_one_byte_changed_is_refused_by_both_loaders()
        {
            byte[] changed = (byte[])Saved.Clone();
            // One bit is flipped in the copy with the saved CRC left in place, so the file fails
            // its checksum.
            changed[14] ^= 0x01;
            string path = Path.Combine(Folder, "changed.gcfg4");
            File.WriteAllBytes(path, changed);
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                Open(form, dialogs, path);
                // The same file is reported as Error 102 by Open and as Error 101 by a drop.
                Assert.True(dialogs.WaitFor("Error 102", 5), dialogs.Text);
                Drop(form, dialogs, path);
                Assert.True(dialogs.WaitFor("Error 101", 5), dialogs.Text);
                // Neither refused load changed the form.
                Assert.Equal(Defaults, Settings(form));
            }
        }

        [Fact]
        public void Older_0xAB_record_loads_without_the_solar_bytes_and_an_unknown_type_is_refused()
        {
            // 0xAB: 95 bytes, the CRC at 92..94 in place of speed and heading and the Solar flags.
            string older = Record("older.gcfg4", r => r[0] = 0xAB, 95, 92);
            // The interval and motion reporting come through, while speed and heading and input 1
            // wetting read as off.
            const string olderSettings = "00 days, 06 hours, 00 minutes motion True s&h False wet1 False";
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                Open(form, dialogs, older);
                Assert.Equal(olderSettings, Settings(form));
                // Type 0xAD with a valid CRC is still refused by Open.
                Open(form, dialogs, Record("unknown.gcfg4", r => r[0] = 0xAD));
                Assert.True(dialogs.WaitFor("Error 102", 5), dialogs.Text);
            }
            // A new window is used, so the drop path starts from defaults.
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                Drop(form, dialogs, Record("unknown.gcfg4", r => r[0] = 0xAD));
                Assert.True(dialogs.WaitFor("Error 101", 5), dialogs.Text);
                Drop(form, dialogs, older);
                Assert.Equal(olderSettings, Settings(form));
                // Seen already holds the earlier Error 101; counting it first makes the wait look
                // only at messages after this drop.
                int seen = dialogs.Seen.Count;
                Drop(form, dialogs, Record("unknown.gcfg4", r => r[0] = 0xAD));
                Assert.True(Ui.Until(() => dialogs.Seen.Skip(seen).Any(l => l.Contains("Error 101")), 5), dialogs.Text);
            }
        }

        [Fact]
        public void Open_takes_a_CRC_over_all_but_the_last_byte_which_a_drop_refuses()
        {
            // The CRC covers bytes 0..93 and is stored at 94..96, while byte 97 keeps Saved's last
            // byte.
            string path = Record("short-crc.gcfg4", r => { }, 98, 94);
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                // Open accepts this record and loads it as saved.
                Open(form, dialogs, path);
                Assert.Equal(SavedSettings, Settings(form));
            }
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                // The drop path refuses the same file with Error 101 and leaves the defaults.
                Drop(form, dialogs, path);
                Assert.True(dialogs.WaitFor("Error 101", 5), dialogs.Text);
                Assert.Equal(Defaults, Settings(form));
            }
        }

        [Fact]
        public void Out_of_range_parameters_are_refused_and_an_old_short_distance_is_raised_to_100_m()
        {
            // Each entry breaks one range in an otherwise valid record whose CRC Record
            // recomputes, so the range check alone must refuse it.
            var outOfRange = new Dictionary<string, Action<byte[]>>
            {
                { "tries", r => r[2] = 0 },                         // OpConfig: tries 1..15
                { "minmax", r => r[4] = r[3] },                     // OpConfig: max above min
                { "motion", r => { r[37] = 0; r[38] = 4; } },       // Motion: in-motion interval 0 or >= 5
                { "attack", r => r[48] = 0 },                       // Motion: attack not 0
                { "accum", r => { r[79] = 0; r[80] = 9; } },        // Accum/Count: TX rate 0 or >= 10
                { "accel", r => { r[88] = 0; r[89] = 9; } },        // Accelerometer: 0 or >= 10
                { "speed", r => r[92] = 2 },                        // Speed and heading 0 or 1
            };
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                foreach (var c in outOfRange)
                {
                    // The count is taken before each Open, so a message left by the previous case
                    // cannot satisfy this one.
                    int seen = dialogs.Seen.Count;
                    Open(form, dialogs, Record(c.Key + ".gcfg4", c.Value));
                    Assert.True(Ui.Until(() => dialogs.Seen.Skip(seen).Any(l => l.Contains("has invalid parameters")), 5), c.Key + ": " + dialogs.Text);
                }
                // A drop checks the SmartOne B motion group too, and once refused the form takes
                // edits as the user's own again.
                int dropped = dialogs.Seen.Count;
                // Sends the attack case again, this time through the drop loader.
                Drop(form, dialogs, Record("attack-dropped.gcfg4", outOfRange["attack"]));
                Assert.True(Ui.Until(() => dialogs.Seen.Skip(dropped).Any(l => l.Contains("has invalid parameters")), 5), dialogs.Text);
                Assert.Equal(Defaults, Settings(form));
                // Accumulates input 1 and enables the input 2 interval, then clicks Time of Day,
                // which must raise the conflict warning the form gives for user edits.
                Ui.Click(form, "accumulateInput1CheckBox");
                Ui.Click(form, "input2Interval_EnabledCheckBox");
                Ui.Click(form, "TimeOfDay_CB");
                Assert.True(dialogs.WaitFor("Accumulate Time of Day Messages cannot be combined", 5), dialogs.Text);

                // Bytes 51..52 are set to 0x003C, a 60 m distance; Open warns but still loads, and
                // the other settings match the saved ones.
                Open(form, dialogs, Record("60m.gcfg4", r => { r[51] = 0; r[52] = 60; }));
                Assert.True(dialogs.WaitFor("Motion Distance of < 100 meters is no longer valid", 5), dialogs.Text);
                Assert.Equal(SavedSettings, Settings(form));
            }
        }

        // Reports: the configuration summary and the Diagnostic Info window, saved as RTF and
        // printed on the CUPS-PDF queue, whose output lands in ~/PDF.
        static readonly string Printed = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");

        /// <summary>Clicks Save and then Print on a report's menu, and closes the report.</summary>
        static bool SaveAndPrint(Form report, string save, string print)
        {
            // The clicks and the Close are queued on the report's message loop, so they run once
            // it is shown; returning true marks the form as answered for the caller's predicate.
            report.BeginInvoke((Action)delegate
            {
                Ui.Click(report, save);
                Ui.Click(report, print);
                report.Close();
            });
            return true;
        }

        /// <summary>The text of the newest page printed since the time, once it holds the text.</summary>
        static string PrintedText(DateTime since, string expected)
        {
            // text is returned even when the wait gives up, so the caller's assertion shows what
            // was last read.
            string text = "";
            FileInfo pdf = null;
            Ui.Until(() =>
            {
                if (!Directory.Exists(Printed)) return false;
                // Takes the newest PDF written at or after since, so files from earlier runs are
                // ignored.
                pdf = new DirectoryInfo(Printed).GetFiles("*.pdf").Where(f => f.LastWriteTimeUtc >= since).OrderBy(f => f.LastWriteTimeUtc).LastOrDefault();
                if (pdf == null) return false;
                // pdftotext with '-' writes the text to standard output, which is redirected and
                // read here; the path is quoted so spaces in it survive.
                using (System.Diagnostics.Process p = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("pdftotext", "\"" + pdf.FullName + "\" -")
                    { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true }))
                {
                    // Reading the output before WaitForExit keeps a full pipe from blocking the
                    // process.
                    text = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                }
                return text.Contains(expected);
            }, 60);
            // The matched PDF is deleted so a later call cannot pick it up again.
            pdf?.Delete();
            return text;
        }

        [Fact]
        public void Configuration_summary_opens_again_and_is_saved_as_rtf_and_printed()
        {
            string rtf = Path.Combine(Folder, "summary.rtf");
            // A one-second margin before any click lets a PDF stamped right at the start still
            // count.
            DateTime start = DateTime.UtcNow.AddSeconds(-1);
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                Ui.Click(form, "clearButton");
                Ui.Get<NumericUpDown>(form, "hoursNUD").Value = 6;
                Ui.Click(form, "addButton");
                // The first click only checks that the summary window opens; the second click,
                // with Handle set, reads, saves and prints it.
                Ui.Click(form, "viewConfigSummaryButton");
                Assert.True(dialogs.WaitFor("displayParametersForm", 1), dialogs.Text);
                string report = null;
                dialogs.Handle = f =>
                {
                    // Forms other than the summary are the save and print dialogs, which are
                    // answered with the RTF path.
                    if (!(f is displayParametersForm)) return Accept(f, rtf);
                    // The text is read before SaveAndPrint queues the close.
                    report = Ui.Get<RichTextBox>(f, "parametersDisplayRichTextBox").Text;
                    return SaveAndPrint(f, "saveTextToFileToolStripMenuItem", "printParametersToolStripMenuItem");
                };
                Ui.Click(form, "viewConfigSummaryButton");
                Assert.Contains("Interval Reporting: \n   0 day(s), 6 hour(s), 0 min(s)", report);
                string saved = File.ReadAllText(rtf);
                // An RTF file begins with the {\rtf header.
                Assert.StartsWith("{\\rtf", saved);
                Assert.Contains("Interval Reporting", saved);
                Assert.Contains("0 day(s), 6 hour(s), 0 min(s)", PrintedText(start, "Standard Messaging"));
            }
            // Standard messaging with motion: a B in-motion interval of 90 minutes and none for
            // C/Solar, and a B lacking-vibration time of 7 minutes.
            cGeminiConfigParameters op = new cGeminiConfigParameters();
            cMotionCOLParameters b = new cMotionCOLParameters();
            cS1CMotionCOLParameters c = new cS1CMotionCOLParameters();
            op.initParameters(); b.initParameters(); c.initParameters();
            b.MotionBitFlags = 0xB0;
            // 90 minutes shows as 0 day(s), 1 hour(s), 30 min(s), and Decay 7 shows as Lacking
            // Vibration 7 min(s).
            b.InMotionInterval = 90;
            b.Decay = 7;
            // The summary is built directly from parameter objects, with twelve null strings and
            // every flag false, without going through the main form.
            using (displayParametersForm summary = new displayParametersForm(op, new string[12], b, c, new cAccumCountParameters(),
                new cSmartOneCAccelerometerParameters(), false, false, false, false, false, false, false, false, false))
            {
                string text = Ui.Get<RichTextBox>(summary, "parametersDisplayRichTextBox").Text;
                Assert.Contains("Lacking Vibration - 7 min(s)\n   In Motion Interval - 0 day(s), 1 hour(s), 30 min(s)", text);
            }
        }

        [Fact]
        public void Diagnostic_info_from_a_state_reply_is_saved_as_rtf_and_printed()
        {
            // The reply to the state query 0x44 (as g9 reads it): at rest with the battery flag,
            // 1561 minutes to the end of the interval, 135 s mean search, input 2 accumulation
            // disabled, input 1 count 5.
            byte[] reply = { 0xAA, 0x1A, 0x44, 0x91, 0x06, 0x19, 0x00, 0x3C, 0x00, 0x00, 0x87, 0x00, 0x02, 0x00, 0x07,
                             0x00, 0x96, 0xFF, 0xFF, 0x00, 0x00, 0x05, 0xFF, 0x00, 0x48, 0x52 };
            byte[] state = new byte[21];
            // Copies the 21 bytes at offsets 3..23, which skips the start byte, length and command
            // and stops short of the two trailing CRC bytes (3 + 21 = 24 of the 26).
            Array.ConstrainedCopy(reply, 3, state, 0, state.Length);
            cQueryStateResponse response = new cQueryStateResponse();
            response.UpdateVariables(state);
            string rtf = Path.Combine(Folder, "diagnostic.rtf");
            DateTime start = DateTime.UtcNow.AddSeconds(-1);
            using (Dialogs dialogs = new Dialogs())
            using (statsForm stats = new statsForm(response.Clone() as cQueryStateResponse, "2100123"))
            {
                // The stats window is saved, printed and closed; any other form is a save or print
                // dialog answered with the RTF path.
                dialogs.Handle = f => f == stats ? SaveAndPrint(f, "saveStatsToTextFileToolStripMenuItem", "printStatsToolStripMenuItem") : Accept(f, rtf);
                // ShowDialog returns once the queued Close runs; a closed modal form is not
                // disposed, so its text box can still be read.
                stats.ShowDialog();
                string report = Ui.Get<RichTextBox>(stats, "statsRichTextBox").Text;
                Assert.Contains("At Rest Interval\n\n   SMARTONE Battery is in need of replacement", report);
                // 1561 minutes is 1440 + 120 + 1, shown as 1 day, 2 hours and 1 minute.
                Assert.Contains("Time to End of Interval:\n   1 day(s), 2 hour(s), 1 min(s)", report);
                // 135 seconds is 2 × 60 + 15.
                Assert.Contains("GPS Mean Search Time:\n   2 min(s), 15 second(s)", report);
                Assert.Contains("Input 2 Accumulation Time Disabled", report);
                Assert.Contains("Input 1 Count Value:\n   5", report);
                // The ESN passed to the constructor titles the saved RTF.
                Assert.Contains("Diagnostic Information for ESN - 2100123", File.ReadAllText(rtf));
                Assert.Contains("Battery is in need of replacement", PrintedText(start, "Diagnostic Information for ESN - 2100123"));
            }
        }
    }
}
