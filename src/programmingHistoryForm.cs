/*
 * Shows the saved programming history as a list and lets the user pick one row. On load, each line
 * of a fixed history file becomes a list row. The button handler checks the selection, stores the
 * chosen row's position in count, and closes the dialog with OK.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Management;

namespace SMARTONEB
{
    public partial class programmingHistoryForm : Form
    {
        byte[] fileReadBuffer = new byte[91];
        /// <summary>
        /// Zero-based index of the chosen row. It is set only on the OK path of the button handler,
        /// so it can be read after the dialog returns OK.
        /// </summary>
        public int count;

        public programmingHistoryForm()
        {
            InitializeComponent();    
        }

        private void programmingHistoryForm_Load(object sender, EventArgs e)
        {
          
            using (StreamReader sr = File.OpenText("C:/Taltevia/Files/History.thist2"))
            {
                String input = String.Empty;
                
                while ((input = sr.ReadLine()) != null)
                {
                    string[] myArr = new String[5];
                    // Split stops at five parts, so any further commas stay inside the fifth
                    // value; only the first three values have a column header.
                    myArr = input.Split(",".ToCharArray(), 5);        
                    programmingHistoryListView.Items.Add(new ListViewItem(new String[] { myArr[0], myArr[1], myArr[2], myArr[3], myArr[4] }));
                } 
            }
            Activate();
        
        }

        private void LoadFromHistoryButton_Click(object sender, EventArgs e)
        {
            myMessageBox noneMsg = new myMessageBox("Please Select an ESN\nbefore continuing!!!", "Info", true);

            if (programmingHistoryListView.Items.Count == 0)
            {
                MessageBox.Show("There are no valid entries.", "Info", MessageBoxButtons.OK, 
                                                   MessageBoxIcon.Information);
                noneMsg.Dispose();
                return;
            } else if (programmingHistoryListView.Items.Count == 1) {
                programmingHistoryListView.Items[0].Selected = true;
            } else if (programmingHistoryListView.SelectedItems.Count == 0) {
                noneMsg.ShowDialog();
                noneMsg.Dispose();
                return;
            }

            count = programmingHistoryListView.SelectedItems[0].Index;
            noneMsg.Dispose();
            
            this.DialogResult = DialogResult.OK;
            this.Hide();
        }

    }
}
