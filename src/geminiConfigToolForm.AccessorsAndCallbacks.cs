/*
 * Gives outside code the form's Bluetooth and serial-port radio buttons and its continuous-GPS
 * check box, and declares static fields and delegate types for the partial form class.
 */
using System.Windows.Forms;
using System.IO.Ports;
using System.Management;

namespace SMARTONEB {
    public partial class geminiConfigToolForm:Form {
        public RadioButton getBluetoothRadioButton() => bluetoothRadioButton;
        public RadioButton getSerialPortRadioButton() => serialPortRadioButton;
        public CheckBox getGPSCheckBox() => checkBoxContinousGPSMode;


        private static readonly int serial = 14;
        private static readonly int bluetooth = 18;
        /// <summary>
        /// Created once with the class and shared by every instance of the form.
        /// </summary>
        private static readonly TextBox textBox = new TextBox();
        /// <summary>
        /// Both flags start false and, being static, hold one value for all forms rather than one
        /// per form.
        /// </summary>
        private static bool isAuthenticated = false;
        private static bool isAuthenticatedForGPS = false;
        private delegate void SetConnectBySerialRadioButtonCallback(bool value);

        private delegate void SetConnectByBluetoothRadioButtonCallback(bool value);

        private delegate void SetRefreshButtonVisibilityCallback(bool val);

        private delegate void SetListViewCallback(ListViewItem newliv);

        private delegate void SetDeviceCallback(bool newBool);

        private delegate void displayMessageCallback(string text, string title);

        private delegate void EnableProgramButtonCallback();
        private delegate void EnableDfuButtonCallback();
        private delegate void SetRefreshESNDoneCallback();
        private delegate void SetIntCallback(int myInt);
        private delegate void SetIntCallback2(int myInt, int myDivisor);
    }
}
