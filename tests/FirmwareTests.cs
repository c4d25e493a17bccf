/*
 * Tests the DFU upload dialog end to end. Each test writes a seeded .dat/.bin pair next to the
 * program's assembly, lists units in the main window, and opens the dialog from the dfuButton
 * through Dialogs.Work, which runs the test body inside that dialog's own message loop. Upload
 * selects one ESN, starts the transfer and waits until the unit appears under the programmed list.
 * AssertReceived then compares the image file and the log line the StandIn fixture produced with
 * the bytes that were written. Finally blocks delete the firmware files, and the missing-file test
 * deletes them first so it starts without them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SMARTONEB.Tests
{
    // Firmware update (DFU) through the dialog the Firmware Update button opens, over the cable and
    // over Bluetooth, against the stand-in's bootloader.
    [Collection("units")]
    public class FirmwareTests
    {
        /// <summary>
        /// The shared StandIn fixture, which xUnit injects into every class in the "units"
        /// collection; its Dir and log are read after each upload.
        /// </summary>
        readonly StandIn units;

        public FirmwareTests(StandIn units)
        {
            this.units = units;
        }

        // The files the program reads: its folder + @"\iris_app_dfu_release.dat" and ".bin", which
        // Mono with MONO_IOMAP=all opens in the program's folder.
        static string FirmwareFile(string extension)
        {
            // Uses the directory of the assembly that holds geminiConfigToolForm, so the files
            // land beside the program under test rather than in the working directory.
            return Path.Combine(Path.GetDirectoryName(typeof(geminiConfigToolForm).Assembly.Location), "iris_app_dfu_release." + extension);
        }

        // Writes a small init packet and an image of more than one 1 KB object; returns the image.
        static byte[] WriteFirmware()
        {
            // A fixed seed makes the init packet and image bytes the same on every run, so a
            // failure can be reproduced.
            Random random = new Random(9);
            // 1500 image bytes is more than 1024, so the transfer needs a second object; Upload
            // expects the status text "1 KB transferred out of 1 KB" along the way.
            byte[] init = new byte[141], image = new byte[1500];
            random.NextBytes(init);
            random.NextBytes(image);
            File.WriteAllBytes(FirmwareFile("dat"), init);
            File.WriteAllBytes(FirmwareFile("bin"), image);
            return image;
        }

        static void DeleteFirmware()
        {
            File.Delete(FirmwareFile("dat"));
            File.Delete(FirmwareFile("bin"));
        }

        // The main window in the connection mode given, listing rows (ESN, FW, port, status) as a
        // refresh lists them.
        static geminiConfigToolForm Listed(string mode, params string[][] rows)
        {
            geminiConfigToolForm form = Ui.MainWindow();
            // Clicking the radio button selects serial or Bluetooth mode before the rows are
            // added, so the dialog sees the listing in that mode.
            Ui.Click(form, mode);
            foreach (string[] row in rows)
                Ui.Call(form, "listViewAdd", new ListViewItem(row));
            return form;
        }

        // Clicks Firmware Update and works the modal dialog it opens with body, then closes it.
        static string[] Rows(Form dialog, string list)
        {
            // Returns the first-column text (the ESN) of every item in the named list view of the
            // dialog, in list order.
            return Ui.Get<ListView>(dialog, list).Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
        }

        // Selects the unit's row, clicks Upload Firmware and waits until the unit has moved to
        // Units Programmed, reading the status text on the way.
        static void Upload(Form dialog, Dialogs dialogs, uint esn, double seconds)
        {
            // Sets Selected on every row, so exactly the row whose text equals the ESN ends up
            // selected and any earlier selection is cleared.
            foreach (ListViewItem row in Ui.Get<ListView>(dialog, "preFirmwareESNListView").Items)
                row.Selected = row.Text == esn.ToString();
            Label status = Ui.Get<Label>(dialog, "statusText");
            var texts = new List<string>();
            // Status texts pass quickly while the transfer runs, so each change is recorded for
            // the assertions made after it ends.
            status.TextChanged += delegate { texts.Add(status.Text); };
            Ui.Click(dialog, "programButton");
            // On a timeout, the failure message lists every recorded status text followed by every
            // window Dialogs has seen.
            Assert.True(Ui.Until(() => Rows(dialog, "programmedListView").Contains(esn.ToString()), seconds), string.Join("\n", texts.Concat(dialogs.Seen)));
            Assert.Contains("Firmware Process: 1 KB transferred out of 1 KB", texts);
            Assert.Equal("Firmware Process Complete.", status.Text);
            // A Blocks-style bar shows that the dialog left its busy display after finishing.
            Assert.Equal(ProgressBarStyle.Blocks, Ui.Get<ProgressBar>(dialog, "programmingProgressBar").Style);
            Assert.DoesNotContain(esn.ToString(), Rows(dialog, "preFirmwareESNListView"));
        }

        // The stand-in holds the image it was sent and logged its CRC-32.
        void AssertReceived(uint esn, byte[] image, string log)
        {
            // The StandIn fixture saves each received image as "<esn>.bin" in its Dir.
            string received = Path.Combine(units.Dir, esn + ".bin");
            Assert.Equal(image, File.ReadAllBytes(received));
            // The expected log text uses the program's own Crc32, formatted as eight uppercase hex
            // digits, together with the image length.
            Assert.Contains("image now " + image.Length + " bytes, CRC-32 " + SMARTONEB.Bluetooth.Utils.Crc32.Compute(image).ToString("X8"), log);
            // Deleting the received image keeps a later test from reading a stale file.
            File.Delete(received);
        }

        [Fact]
        public void Firmware_update_over_the_cable_sends_the_image_to_the_units_bootloader()
        {
            byte[] image = WriteFirmware();
            // The callback returns only the log text appended after this point, so output from
            // earlier tests is excluded.
            Func<string> log = units.LogFromNow();
            try
            {
                using (Dialogs dialogs = new Dialogs())
                using (geminiConfigToolForm form = Listed("serialPortRadioButton",
                    new[] { StandIn.B.ToString(), "41200", "/dev/ttyUSB0", "9600" }, new[] { StandIn.C.ToString(), "1814", "/dev/ttyUSB1", "9600" }))
                {
                    // A 30-second limit applies over the cable; the Bluetooth test allows 60.
                    dialogs.Work<dfuProgrammingDialog>(() => Ui.Click(form, "dfuButton"), dialog => Upload(dialog, dialogs, StandIn.B, 30));
                    // Any window whose title or text contains "Error" fails the test, even when
                    // the upload itself finished.
                    Assert.DoesNotContain("Error", dialogs.Text);
                }
                AssertReceived(StandIn.B, image, log());
            }
            finally
            {
                DeleteFirmware();
            }
        }

        [Fact]
        public void Firmware_update_over_bluetooth_switches_the_unit_to_its_bootloader_and_sends_the_image()
        {
            byte[] image = WriteFirmware();
            Func<string> log = units.LogFromNow();
            try
            {
                using (Dialogs dialogs = new Dialogs())
                using (geminiConfigToolForm form = Listed("bluetoothRadioButton", new[] { StandIn.C.ToString(), "18.14.2.1", "/dev/ttyACM0", "CONNECTABLE" }))
                {
                    dialogs.Work<dfuProgrammingDialog>(() => Ui.Click(form, "dfuButton"), dialog => Upload(dialog, dialogs, StandIn.C, 60));
                    Assert.DoesNotContain("Error", dialogs.Text);
                }
                // Over Bluetooth the unit has to reboot into its bootloader before the image is
                // sent, and the fixture logs that step.
                Assert.Contains("unit " + StandIn.C + " reboots into its bootloader", log());
                AssertReceived(StandIn.C, image, log());
            }
            finally
            {
                DeleteFirmware();
            }
        }

        [Fact]
        public void Upload_without_one_unit_selected_or_without_the_firmware_files_shows_an_error()
        {
            // Deleting the files first makes sure the missing-file message is reached once an ESN
            // selection is accepted.
            DeleteFirmware();
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Listed("serialPortRadioButton",
                new[] { StandIn.B.ToString(), "41200", "/dev/ttyUSB0", "9600" }, new[] { StandIn.C.ToString(), "1814", "/dev/ttyUSB1", "9600" }))
            {
                const string missing = "make sure that your iris_app_dfu_release file is at";
                dialogs.Work<dfuProgrammingDialog>(() => Ui.Click(form, "dfuButton"), dialog =>
                {
                    ListView pending = Ui.Get<ListView>(dialog, "preFirmwareESNListView");
                    // With no row selected, only the "not selected" message is expected.
                    Ui.Click(dialog, "programButton");
                    Assert.Contains("You have not selected any ESN", dialogs.Text);
                    pending.Items[0].Selected = pending.Items[1].Selected = true;
                    Ui.Click(dialog, "programButton");
                    Assert.Contains("You have selected more than one ESN", dialogs.Text);
                    // After this, exactly one row is selected, so the selection check passes and
                    // the missing files are what gets reported.
                    pending.Items[1].Selected = false;
                    Ui.Click(dialog, "programButton");
                    Assert.True(dialogs.WaitFor(missing, 10), dialogs.Text);
                    // After the error the Upload button must be enabled again, and both rows stay
                    // pending.
                    Assert.True(Ui.Get<Button>(dialog, "programButton").Enabled);
                    Assert.Equal(2, pending.Items.Count);
                });
                // Over Bluetooth, in a second dialog: each missing file is reported once.
                Ui.Click(form, "bluetoothRadioButton");
                // Clearing Seen makes the counts below refer to the second dialog only.
                dialogs.Seen.Clear();
                dialogs.Work<dfuProgrammingDialog>(() => Ui.Click(form, "dfuButton"), dialog =>
                {
                    Ui.Get<ListView>(dialog, "preFirmwareESNListView").Items[0].Selected = true;
                    Ui.Click(dialog, "programButton");
                    // Two messages are expected, one for each of the .dat and .bin files.
                    Assert.True(Ui.Until(() => dialogs.Seen.Count(s => s.Contains(missing)) == 2, 10), dialogs.Text);
                    // Pumping for one more second gives any duplicate message time to appear
                    // before the exact count is checked.
                    Ui.Pump(1);
                    Assert.Equal(2, dialogs.Seen.Count);
                    Assert.True(Ui.Get<Button>(dialog, "programButton").Enabled);
                    // With the files but no dongle plugged in: reported once, and it can be tried again.
                    WriteFirmware();
                    // Renaming the device node makes the dongle port impossible to open while the
                    // firmware files are present.
                    File.Move("/dev/ttyACM0", "/dev/unplugged-ttyACM0");
                    try
                    {
                        Ui.Click(dialog, "programButton");
                        Assert.True(dialogs.WaitFor("Failed to Open Bluegiga BLE Dongle COM Port", 10), dialogs.Text);
                        Ui.Pump(1);
                        // The count is three: the two missing-file messages plus one dongle-port
                        // failure.
                        Assert.Equal(3, dialogs.Seen.Count);
                        Assert.True(Ui.Get<Button>(dialog, "programButton").Enabled);
                    }
                    finally
                    {
                        // The device node is restored even on failure, because later tests use the
                        // dongle on /dev/ttyACM0.
                        File.Move("/dev/unplugged-ttyACM0", "/dev/ttyACM0");
                        DeleteFirmware();
                    }
                });
            }
        }
    }
}
