/*
 * Yes/No confirmation dialog whose buttons return Yes or No; it activates itself on load.
 */
using System;
using System.Windows.Forms;

namespace SMARTONEB {
    public partial class newDefaultConfigForm:Form {
        public newDefaultConfigForm() :base() {
            InitializeComponent();
        }

        private void newDefaultConfigForm_Load(object sender, EventArgs e) {
            Activate();
        }
 
    }
}
