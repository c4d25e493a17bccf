/*
 * Drives the main window's Bluetooth jobs against the shared StandIn units, reached through the
 * dongle on /dev/ttyACM0. Most tests open a main window with a Dialogs watcher, click Refresh to
 * scan, select a row and start a job, then check the listed rows, the windows Dialogs saw and the
 * units' log, read through LogFromNow so that only lines from that point on count. Unit state
 * changed with units.Send (set, mute, deaf) is put back in a finally block, because the units
 * collection shares the same units across all its tests. Two tests skip the window and call the
 * Bluetooth singleton's event handlers by reflection with hand-built scan and attribute events.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bluegiga.BLE.Events.ATTClient;
using Bluegiga.BLE.Events.GAP;
using Xunit;

namespace SMARTONEB.Tests
{
    // Jobs over Bluetooth, through the stand-in's dongle on /dev/ttyACM0 and its units.
    [Collection("units")]
    public class BluetoothTests
    {
        /// <summary>
        /// The xUnit collection fixture, one instance for every class in the units collection.
        /// Tests of one collection run one after another, so a change a test makes to it lasts into
        /// the next test unless it is undone.
        /// </summary>
        readonly StandIn units;

        public BluetoothTests(StandIn units)
        {
            this.units = units;
        }

        // Bluetooth chosen, Refresh clicked: the rows the scan lists once it is over.
        static string[] Refresh(geminiConfigToolForm form)
        {
            // Choosing Bluetooth first makes Refresh scan through the dongle instead of polling
            // the serial ports.
            Ui.Click(form, "bluetoothRadioButton");
            Ui.Click(form, "refreshESNButton");
            // The last thing the scan does with the window is to enable the connection choices.
            RadioButton serial = Ui.Get<RadioButton>(form, "serialPortRadioButton");
            // The test fails here if the choices are never enabled again within the limit, so it
            // never goes on with a half-finished scan.
            Assert.True(Ui.Until(() => serial.Enabled, 60));
            // Pumps the message loop a little longer so that rows added around the moment the
            // choices come back are in the list before it is read.
            Ui.Pump(0.5);
            return Rows(Ui.Get<ListView>(form, "firmwareESNListView"));
        }

        static string[] Rows(ListView list)
        {
            // Each row becomes its cells joined by spaces (ESN, firmware, port, state), which is
            // the shape the asserts compare.
            return list.Items.Cast<ListViewItem>().Select(i => string.Join(" ", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray();
        }

        static void Select(geminiConfigToolForm form, uint esn)
        {
            // Selects only the row whose first cell is the ESN and deselects the others, because
            // the jobs act on the selection.
            foreach (ListViewItem item in Ui.Get<ListView>(form, "firmwareESNListView").Items)
                item.Selected = item.Text == esn.ToString();
        }

        [Fact]
        public void Refresh_lists_every_advertising_unit_with_its_firmware_and_state()
        {
            // The CC write lands in block 0xCD, and its bit 1 (02) sets the Unit's Beaconing flag,
            // so the Solar should be listed as BEACONING. CC 00 in the finally block clears the
            // flag again.
            units.Send("set " + StandIn.Solar + " CC 02");
            try
            {
                using (Dialogs dialogs = new Dialogs())
                using (geminiConfigToolForm form = Ui.MainWindow())
                {
                    string[] rows = Refresh(form);
                    Assert.Equal(3, rows.Length);
                    // Firmware is listed as four numbers: a two-number version such as 4.12 is
                    // padded with zeros, and a six-number one such as 1.0.2.3.4.5 loses its first
                    // two numbers, leaving 2.3.4.5.
                    Assert.Contains(StandIn.B + " 4.12.0.0 /dev/ttyACM0 CONNECTABLE", rows);
                    Assert.Contains(StandIn.C + " 18.14.2.1 /dev/ttyACM0 CONNECTABLE", rows);
                    Assert.Contains(StandIn.Solar + " 2.3.4.5 /dev/ttyACM0 BEACONING", rows);
                    // Only the beaconing row is drawn in gray.
                    Assert.Equal(new[] { StandIn.Solar.ToString() }, Ui.Get<ListView>(form, "firmwareESNListView").Items.Cast<ListViewItem>()
                        .Where(i => i.ForeColor == System.Drawing.Color.Gray).Select(i => i.Text));
                    // The column header carries the count of units found: three here.
                    Assert.Equal("ESN - (3)", Ui.Get<ColumnHeader>(form, "ESNColumnHeader").Text);
                    Assert.Empty(dialogs.Seen);
                }
            }
            finally
            {
                units.Send("set " + StandIn.Solar + " CC 00");
            }
        }

        [Fact]
        public void Abort_search_stops_the_scan_under_way()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                // Only log lines from here on count, so a scan from an earlier test cannot satisfy
                // the waits below.
                Func<string> log = units.LogFromNow();
                Ui.Click(form, "bluetoothRadioButton");
                Ui.Click(form, "refreshESNButton");
                // Abort is clicked only after the dongle logs that it is scanning, so a scan is
                // really under way when it is stopped.
                Assert.True(Ui.Until(() => log().Contains("dongle: scanning"), 10));
                Ui.Click(form, "abortSearchButton");
                // Requires both the Refresh button's return and the dongle's own end-of-scan line;
                // the log text is the failure message.
                Assert.True(Ui.Until(() => Ui.Get<Button>(form, "refreshESNButton").Visible && log().Contains("dongle: scan ended"), 5), log());
                Ui.Pump(1);
                // An aborted scan lists nothing, yet it still gives the connection choices back.
                Assert.Empty(Rows(Ui.Get<ListView>(form, "firmwareESNListView")));
                Assert.True(Ui.Get<RadioButton>(form, "serialPortRadioButton").Enabled);
                Assert.Empty(dialogs.Seen);
                // An aborted scan leaves the window's handlers on the Bluetooth singleton, which
                // outlives this window.
                Ui.Call(form, "unsubscribeBluetoothEvent");
            }
        }

        [Fact]
        public void Refresh_with_no_dongle_reports_it()
        {
            // The dongle unplugged: its port is no longer listed.
            File.Move("/dev/ttyACM0", "/dev/unplugged-ttyACM0");
            try
            {
                using (Dialogs dialogs = new Dialogs())
                using (geminiConfigToolForm form = Ui.MainWindow())
                {
                    // The failed scan still ends with the choices enabled, so the Refresh helper
                    // returns, with no rows.
                    Assert.Empty(Refresh(form));
                    Assert.True(dialogs.WaitFor("Failed to Open Bluegiga BLE Dongle COM Port", 5), dialogs.Text);
                    Assert.True(Ui.Get<RadioButton>(form, "bluetoothRadioButton").Enabled);
                }
            }
            finally
            {
                // Puts the device node back for the later tests that need the dongle.
                File.Move("/dev/unplugged-ttyACM0", "/dev/ttyACM0");
            }
        }

        [Fact]
        public void Read_configuration_shows_the_units_stored_configuration()
        {
            // Tracking with motion (vibration sensor motion bits 5), reports at three times of day,
            // the others in the second 20-byte piece of the reply, whose third byte (01) is also
            // the tag of an ESN reply.
            units.Send("set " + StandIn.C + " 42 91033C780A14000000000000 003C 00000000 0201" + new string('0', 28) + "02D0");
            // The 0x45 write fills the 17-byte block that 0x46 reads back. Only byte 10 differs
            // from the default (94 against 30), and 30 is restored in the finally block.
            units.Send("set " + StandIn.C + " 45 0000A8C005A000000000 94 0505C800C801");
            try
            {
                using (Dialogs dialogs = new Dialogs())
                using (geminiConfigToolForm form = Ui.MainWindow())
                {
                    Refresh(form);
                    // Selects the C only after Refresh has listed it, because Select only marks
                    // rows that are already in the list.
                    Select(form, StandIn.C);
                    Func<string> log = units.LogFromNow();
                    Ui.Click(form, "readConfigurationFromDeviceToolStripMenuItem");
                    Ui.Pump(0.5); // the wait box is hidden from a thread of its own
                    // AA 05 CD 30 D9 is the five-byte query for block 0xCD (no data, CRC 30 D9).
                    // Seeing it shows that the read got as far as the power/pin flags.
                    Assert.Contains("unit " + StandIn.C + ": <- AA 05 CD 30 D9", log());
                    Assert.True(Ui.Get<RadioButton>(form, "wMotionReportingRadioButton").Checked);
                    Assert.True(Ui.Get<RadioButton>(form, "timesOfDayMessageRadioButton").Checked);
                    // Of the twelve slots from byte 12 of block 0x43, three are non-zero: 0x003C,
                    // 0x0201 and 0x02D0, that is 60, 513 and 720 minutes, so three entries. First
                    // byte 0x91 has bit 0x80 set, which Unit.State also reads as times of day.
                    Assert.Equal(3, Ui.Get<ListBox>(form, "timeIntervalListBox").Items.Count);
                    // Read from a SmartOne C, the SmartOne B's vibration sensor gets its factory default.
                    Assert.Equal("12", Ui.Get<string>(form, "myGemFormVibSensorMotion"));
                    Assert.DoesNotContain("Error", dialogs.Text);
                }
            }
            finally
            {
                // Restores the Unit's default block 0x43: first byte 0x11, interval 0x05A0 = 1440
                // minutes (once a day), 36 bytes in all (12 + 2 + 22).
                units.Send("set " + StandIn.C + " 42 11033C780A14000000000000 05A0" + new string('0', 44));
                units.Send("set " + StandIn.C + " 45 0000A8C005A000000000 30 0505C800C801");
            }
        }

        [Fact]
        public void Load_statistical_information_shows_the_units_state()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                Refresh(form);
                Select(form, StandIn.B);
                Ui.Click(form, "loadStatisticalInformationToolStripMenuItem");
                // WaitFor gives the statistics window time to appear; on failure the assert shows
                // everything Dialogs saw.
                Assert.True(dialogs.WaitFor("statsForm", 5), dialogs.Text);
                Assert.Contains("Diagnostic Information for ESN - " + StandIn.B, dialogs.Text);
                Assert.Contains("ONE is in the At Rest Interval", dialogs.Text);
            }
        }

        [Fact]
        public void Vibration_sensor_test_shows_the_units_readings()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                Refresh(form);
                Func<string> log = units.LogFromNow();
                TextBox current = null;
                // A WinForms timer ticks on the UI thread, which keeps pumping while the modal
                // vibration window is open, so it can watch that window and close it.
                Timer watch = new Timer { Interval = 200 };
                // Returning true claims the vibration window for this handler; returning false
                // leaves any other form alone.
                dialogs.Handle = f =>
                {
                    if (!(f is vibSensorTestingForm))
                        return false;
                    Ui.Get<ComboBox>(f, "SMARTONE_ComboBox").SelectedItem = StandIn.B.ToString();
                    current = Ui.Get<TextBox>(f, "currentTextBox");
                    // The window's own timer is looked up so that its 32-second wait can be
                    // shortened from the watch tick.
                    Timer vibTimer = Ui.Get<Timer>(f, "vibTimer");
                    watch.Tick += delegate
                    {
                        // The first reading shown is the second one taken: the 32 s wait between them is cut short.
                        if (vibTimer.Enabled && vibTimer.Interval == 32000)
                            vibTimer.Interval = 500;
                        // The first text in the reading box ends the run: stop the test, then
                        // close the window by setting DialogResult.
                        if (current.Text != "")
                        {
                            watch.Stop();
                            Ui.Click(f, "stopTestButton");
                            f.DialogResult = DialogResult.OK;
                        }
                    };
                    watch.Start();
                    // Start is clicked through BeginInvoke so that it runs once the modal loop is
                    // up, not inside this handler.
                    f.BeginInvoke((Action)(() => Ui.Click(f, "startTestButton")));
                    return true;
                };
                // Returns only after the vibration window has been closed by the tick above.
                Ui.Click(form, "testVibrationSensorSensitivityToolStripMenuItem");
                watch.Dispose();
                // The Unit answers 0x4B with Vibration (20) plus a random 0 to 3, so any shown
                // reading lies between 20 and 23.
                Assert.InRange(int.Parse(current.Text), 20, 23);
                // Exactly two 0x4B queries (five-byte frames AA 05 4B): the reading shown is the
                // second one taken.
                Assert.Equal(2, log().Split('\n').Count(l => l.Contains("unit " + StandIn.B + ": <- AA 05 4B")));
                Assert.DoesNotContain("Error", dialogs.Text);
            }
        }

        [Fact]
        public void A_unit_out_of_reach_is_reported()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                units.Send("set " + StandIn.Solar + " CC 02");
                try
                {
                    Refresh(form);
                    // The B is muted only after it has been listed, so the job selects a row whose
                    // unit no longer answers.
                    units.Send("mute " + StandIn.B + " on");
                    Select(form, StandIn.B);
                    Ui.Click(form, "loadStatisticalInformationToolStripMenuItem");
                    Assert.True(dialogs.WaitFor("Unable to detect the selected device", 5), dialogs.Text);
                    Select(form, StandIn.Solar);
                    Ui.Click(form, "loadStatisticalInformationToolStripMenuItem");
                    // The Solar is not muted but is listed as beaconing (CC 02). The job shows the
                    // magnet hint and no statistics window opens.
                    Assert.True(dialogs.WaitFor("If the device is in Beaconing mode, tap the magnet", 5), dialogs.Text);
                    Assert.DoesNotContain("statsForm", dialogs.Text);
                }
                finally
                {
                    units.Send("mute " + StandIn.B + " off");
                    units.Send("set " + StandIn.Solar + " CC 00");
                }
            }
        }

        [Fact]
        public void Scan_responses_count_only_for_an_advertised_unit_of_the_company()
        {
            // Gets the program's Bluetooth singleton by reflection and calls init on it before the
            // events are fed in by hand.
            object bluetooth = typeof(geminiConfigToolForm).Assembly.GetType("Bluetooth.BluetoothCommand").GetMethod("getInstance").Invoke(null, null);
            Ui.Call(bluetooth, "init");
            // Six-byte sender addresses. third and fourth differ only in their first byte, 0x81
            // and 0x82.
            byte[] first = { 1, 2, 3, 4, 5, 0 }, second = { 6, 7, 8, 9, 10, 0 }, third = { 0x81, 2, 3, 4, 5, 0 }, fourth = { 0x82, 2, 3, 4, 5, 0 };
            // Type 0 packets carry the advertisement with the unit's name, and type 4 the scan
            // response. The hex text is turned into bytes two digits at a time.
            Action<byte, byte[], string> scan = (type, sender, hex) => Ui.Call(bluetooth, "GAPScanResponseEvent", null,
                new ScanResponseEventArgs { packet_type = type, sender = sender, data = Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray() });
            // company 0x0576, ESN, feature bytes, firmware
            scan(4, first, "0EFF7605002047A7000001010203FF");  // before its advertisement: dropped
            scan(0, first, "0201061309536D6172744F6E6520302D32313030393939"); // "SmartOne 0-2100999"
            scan(4, first, "0EFFE302002047A7000001010203FF");  // another company's
            scan(4, first, "0EFF7605002047A700FF00090807FF");  // features set but bit 8: connectable
            scan(4, first, "0EFF7605002047A7000001010203FF");  // heard again
            scan(4, second, "0EFF7605002047A7000001010203FF"); // never advertised
            // two units whose addresses differ only in a byte of 0x80 or more
            scan(0, third, "0201061309536D6172744F6E6520302D32313030393938"); // "SmartOne 0-2100998"
            scan(0, fourth, "0201061309536D6172744F6E6520302D32313030393937"); // "SmartOne 0-2100997"
            scan(4, third, "0EFF7605002047A7000001010203FF");
            scan(4, fourth, "0EFF7605002047A7000001010203FF");
            // The singleton's table of units found, keyed by ESN in the order they were added.
            var units = Ui.Get<System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<string>>>(bluetooth, "esnFirmwareDictionary");
            // Only the three advertised addresses get entries. The early response, the other
            // company's response and the one from the never-advertised second are ignored. third
            // and fourth, whose first bytes are both 0x80 or more, still get an entry each.
            Assert.Equal(new[] { 2100999, 2100998, 2100997 }, units.Keys);
            Assert.Equal(new[] { "9.8.7.255", "CONNECTABLE" }, units[2100999]);
        }

        [Fact]
        public void An_esn_reply_is_read_whatever_its_first_byte()
        {
            object bluetooth = typeof(geminiConfigToolForm).Assembly.GetType("Bluetooth.BluetoothCommand").GetMethod("getInstance").Invoke(null, null);
            Ui.Call(bluetooth, "init");
            // A nine-byte ESN reply, AA LEN 01 and then the ESN high byte first, as Unit.Handle
            // builds it. Bytes 90 00 00 01 give 0x90000001, whose set top bit must not spoil the
            // value.
            Ui.Call(bluetooth, "ATTClientAttributeValueEvent", null, new AttributeValueEventArgs { value = new byte[] { 0xAA, 0x09, 0x01, 0x90, 0x00, 0x00, 0x01, 0x00, 0x00 } });
            Assert.Equal(0x90000001u, Ui.Get<uint>(bluetooth, "connectedDeviceESN"));
        }

        [Fact]
        public void Programming_writes_the_forms_configuration_and_the_history_to_the_units_in_reach()
        {
            // The C and the Solar listed; the C out of reach by the time they are programmed.
            units.Send("mute " + StandIn.B + " on");
            try
            {
                using (Dialogs dialogs = new Dialogs())
                using (geminiConfigToolForm form = Ui.MainWindow())
                using (Timer watch = new Timer { Interval = 200 })
                {
                    // The B was muted for the scan, so only the C and the Solar are listed. Then
                    // the B answers again and the C goes silent, giving one failure and one
                    // success.
                    Assert.Equal(2, Refresh(form).Length);
                    units.Send("mute " + StandIn.B + " off");
                    units.Send("mute " + StandIn.C + " on");
                    Func<string> log = units.LogFromNow();
                    string historyFile = "C:/Taltevia/Files/History.thist2";
                    // One history line is expected per programmed unit. Counting the lines first
                    // lets the asserts look only at lines added by this job.
                    int before = File.ReadAllLines(historyFile).Length;
                    string[] rows = null;
                    Form programming = null;
                    // Polls the programming window until its status reads Done, takes its rows,
                    // then closes it. programming is cleared so that the second Program click is
                    // caught afresh by the handler.
                    watch.Tick += delegate
                    {
                        if (programming == null || Ui.Get<Label>(programming, "statusLabel").Text != "Done")
                            return;
                        watch.Stop();
                        rows = Rows(Ui.Get<ListView>(programming, "unitsListView"));
                        Ui.Click(programming, "closeButton");
                        programming = null;
                    };
                    dialogs.Handle = f =>
                    {
                        if (!(f is programmingGeminisForm))
                            return false;
                        programming = f;
                        watch.Start();
                        return true;
                    };
                    // Returns once the tick has closed the programming window, so rows is set by
                    // then.
                    Ui.Click(form, "programButton");
                    Assert.Equal(new[] { StandIn.C + " 18.14.2.1 /dev/ttyACM0 Failed", StandIn.Solar + " 2.3.4.5 /dev/ttyACM0 Programmed" }, rows);
                    foreach (string block in new[] { "46", "48", "24", "CF", "CD" })
                        Assert.Contains("unit " + StandIn.Solar + ": stored block 0x" + block, log());
                    // The written block 0x43 has 02 D0 = 720 minutes in its interval bytes 12–13,
                    // which Unit.State reads; the default held 05 A0. Contains matches the start
                    // of the 36-byte dump.
                    Assert.Contains("unit " + StandIn.Solar + ": stored block 0x43: 11 03 3C 78 0A 14 00 00 00 00 00 00 02 D0", log());
                    Assert.DoesNotContain("unit " + StandIn.C + ": stored", log());
                    string history = Assert.Single(File.ReadAllLines(historyFile).Skip(before));
                    Assert.StartsWith(StandIn.Solar + ",", history);
                    // The history line holds the firmware, the port and the configuration written,
                    // which includes the block bytes 11 03 3C 78 0A 14.
                    Assert.Contains(",2.3.4.5,/dev/ttyACM0,AC11033C780A14", history);
                    Assert.Empty(dialogs.Seen);

                    // The Solar takes every frame but the last (power/pin flags): not programmed.
                    units.Send("deaf " + StandIn.Solar + " CC");
                    Ui.Click(form, "programButton");
                    // With 0xCC ignored, the last write gets no reply, so the Solar is marked
                    // Failed too.
                    Assert.Equal(new[] { StandIn.C + " 18.14.2.1 /dev/ttyACM0 Failed", StandIn.Solar + " 2.3.4.5 /dev/ttyACM0 Failed" }, rows);
                    // AA 06 CC shows the write was still sent: block 0xCD is one byte, plus the
                    // five framing bytes.
                    Assert.Contains("unit " + StandIn.Solar + ": <- AA 06 CC", log());
                    // Still only the first run's history line: a failed unit adds none.
                    Assert.Single(File.ReadAllLines(historyFile).Skip(before));
                }
            }
            finally
            {
                units.Send("mute " + StandIn.B + " off");
                units.Send("mute " + StandIn.C + " off");
                units.Send("deaf " + StandIn.Solar + " off");
                // Programming overwrote the Solar's blocks. The 0x42, 0x45 and 0x47 writes put
                // back the constructor's defaults, at the lengths of their blocks (36, 17 and 17
                // bytes).
                units.Send("set " + StandIn.Solar + " 42 11033C780A14000000000000 05A0" + new string('0', 44));
                units.Send("set " + StandIn.Solar + " 45 0000A8C005A000000000 30 0505C800C801");
                units.Send("set " + StandIn.Solar + " 47 FFFFFFFFFFFFFFFFFFFF 000000000000 20");
            }
        }
    }
}
