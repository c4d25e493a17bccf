using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SMARTONEB.Tests
{
    // Jobs over the serial cables, against the device stand-in's units.
    [Collection("units")]
    public class CableTests
    {
        readonly StandIn units;

        public CableTests(StandIn units)
        {
            this.units = units;
        }

        [Fact]
        public void Refresh_lists_every_unit_with_its_firmware_and_port_and_reports_the_empty_port()
        {
            using (Dialogs dialogs = new Dialogs())
            using (geminiConfigToolForm form = Ui.MainWindow())
            {
                Ui.Click(form, "refreshESNButton");
                Button refresh = Ui.Get<Button>(form, "refreshESNButton");
                Assert.True(Ui.Until(() => refresh.Visible, 120));
                ListView list = Ui.Get<ListView>(form, "firmwareESNListView");
                string[] rows = list.Items.Cast<ListViewItem>().Select(i => string.Join(" ", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray();
                Assert.Equal(3, rows.Length);
                Assert.Contains(rows, r => r.StartsWith(StandIn.B + " ") && r.Contains("/dev/ttyUSB0"));
                Assert.Contains(rows, r => r.StartsWith(StandIn.C + " 1814 /dev/ttyUSB1"));
                Assert.Contains(rows, r => r.StartsWith(StandIn.Solar + " ") && r.Contains("/dev/ttyUSB2"));
                Assert.Equal("ESN - (3)", Ui.Get<ColumnHeader>(form, "ESNColumnHeader").Text);
                Assert.True(Ui.Get<bool>(form, "_areAnySmartOneC"));
                Assert.True(dialogs.WaitFor("does not match number of ESNs", 5), dialogs.Text);
            }
        }
    }
}
