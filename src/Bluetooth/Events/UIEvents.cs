/*
 * Declares the delegates and argument classes that carry progress, status text, errors, detected
 * units, read configurations and command replies from the Bluetooth and firmware update code to
 * the forms. Each argument class only holds public fields set in its constructor, which stores
 * references without copying, so a receiver sees the very arrays and items the raiser passed. The
 * two completion delegates carry only a sender, and SerialDFUUtil raises its events with a null
 * sender.
 */
using System;
using System.Windows.Forms;

namespace SMARTONEB.Bluetooth.Events.UIEvents
{
    // Events raised by BluetoothCommand and the firmware update utilities for the forms.
    public delegate void ProgressBarUpdatedEvent(object sender, ProgressBarUpdatedEventArgs e);
    public delegate void StatusTextUpdateEvent(object sender, StatusTextUpdateEventArgs e);
    public delegate void UpdateProgrammerListViewEvent(object sender, UpdateProgrammerListViewEventArgs e);
    public delegate void ErrorDialogEvent(object sender, ErrorDialogEventArgs e);
    public delegate void DeviceDetectionCompletedEvent(object sender);
    public delegate void DeviceDetectedEvent(object sender, DeviceDetectedEventArgs e);
    public delegate void ScanCanceledEvent(object sender, ScanCanceledEventArgs e);
    public delegate void ConfigurationReadEvent(object sender, ConfigurationReadEventArgs e);
    public delegate void ConfigurationSavedEvent(object sender);
    public delegate void ErrorEvent(object sender, BluetoothCommandErrorEventArgs e);
    public delegate void SaveConfigProgressBarUpdatedEvent(object sender, SaveConfigProgressBarUpdatedEventArgs e);
    public delegate void DeviceSuccessfullyProgrammedEvent(object sender, DeviceSuccessfullyProgrammedEventEventArgs e);
    public delegate void MessageSentEvent(object sender, MessageSentEventArgs e);

    /// <summary>
    /// Raised by SerialDFUUtil with increment 4 after each firmware object and increment 0 once the
    /// upload ends.
    /// </summary>
    public class ProgressBarUpdatedEventArgs : EventArgs
    {
        // (0, 0) stops the bar.
        public int increment;
        /// <summary>
        /// SerialDFUUtil passes the firmware length divided by 1000 with integer division, e.g. 250
        /// for 250,499 bytes, and 0 for anything under 1000 bytes.
        /// </summary>
        public int total;

        public ProgressBarUpdatedEventArgs(int increment, int total)
        {
            this.increment = increment;
            this.total = total;
        }
    }

    public class StatusTextUpdateEventArgs : EventArgs
    {
        /// <summary>
        /// Free text for a status line, e.g. the kilobytes transferred so far during a firmware
        /// upload.
        /// </summary>
        public string statusText;

        public StatusTextUpdateEventArgs(string statusText)
        {
            this.statusText = statusText;
        }
    }

    public class UpdateProgrammerListViewEventArgs : EventArgs
    {
        /// <summary>
        /// Sent by SerialDFUUtil only after the whole firmware went through, with the ESN text the
        /// upload was started with.
        /// </summary>
        public string esn;

        public UpdateProgrammerListViewEventArgs(string esn)
        {
            this.esn = esn;
        }
    }

    public class ErrorDialogEventArgs : EventArgs
    {
        /// <summary>
        /// Carries either a fixed message or an exception's Message text as is.
        /// </summary>
        public string errorText;

        public ErrorDialogEventArgs(string errorText)
        {
            this.errorText = errorText;
        }
    }

    public class DeviceDetectedEventArgs : EventArgs
    {
        /// <summary>
        /// The receiver gets the raiser's own ListViewItem, which a ListView accepts only while it
        /// belongs to no other list.
        /// </summary>
        public ListViewItem item;

        public DeviceDetectedEventArgs(ListViewItem item)
        {
            this.item = item;
        }
    }

    public class ScanCanceledEventArgs : EventArgs
    {
        public bool isCanceled;

        public ScanCanceledEventArgs(bool isCanceled)
        {
            this.isCanceled = isCanceled;
        }
    }

    public class ConfigurationReadEventArgs : EventArgs
    {
        // The whole reply frames of the configuration queries (0x43, 0x46, 0x48, 0x24, 0xCF, 0xCD).
        public byte[] deviceGeneralConfiguration;
        public byte[] motionAndChangeOfLocationParam;
        public byte[] accumulationAndCountSetup;
        public byte[] accelerometerSensitivity;
        public byte[] speedAndHeadingConfig;
        public byte[] powerOnOffConfig;
        public UInt32 connectedDeviceESN;

        public ConfigurationReadEventArgs(byte[] deviceGeneralConfiguration, byte[] motionAndChangeOfLocationParam, byte[] accumulationAndCountSetup,
            byte[] accelerometerSensitivity, byte[] speedAndHeadingConfig, byte[] powerOnOffConfig, UInt32 connectedDeviceESN)
        {
            this.deviceGeneralConfiguration = deviceGeneralConfiguration;
            this.motionAndChangeOfLocationParam = motionAndChangeOfLocationParam;
            this.accumulationAndCountSetup = accumulationAndCountSetup;
            this.accelerometerSensitivity = accelerometerSensitivity;
            this.speedAndHeadingConfig = speedAndHeadingConfig;
            this.powerOnOffConfig = powerOnOffConfig;
            this.connectedDeviceESN = connectedDeviceESN;
        }
    }

    public class BluetoothCommandErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Tells one error handler which operation failed, since every operation reports through
        /// the same event.
        /// </summary>
        public global::Bluetooth.BluetoothCommandType type;
        public string errorMsg;

        public BluetoothCommandErrorEventArgs(global::Bluetooth.BluetoothCommandType type, string errorMsg)
        {
            this.type = type;
            this.errorMsg = errorMsg;
        }
    }

    public class SaveConfigProgressBarUpdatedEventArgs : EventArgs
    {
        /// <summary>
        /// Same fields as ProgressBarUpdatedEventArgs in a separate type, so its delegate cannot be
        /// mixed up with the firmware progress one.
        /// </summary>
        public int increment;
        public int total;

        public SaveConfigProgressBarUpdatedEventArgs(int increment, int total)
        {
            this.increment = increment;
            this.total = total;
        }
    }

    public class DeviceSuccessfullyProgrammedEventEventArgs : EventArgs
    {
        /// <summary>
        /// An int here, while UpdateProgrammerListViewEventArgs carries the ESN as a string and
        /// ConfigurationReadEventArgs as a UInt32.
        /// </summary>
        public int esn;

        public DeviceSuccessfullyProgrammedEventEventArgs(int esn)
        {
            this.esn = esn;
        }
    }

    public class MessageSentEventArgs : EventArgs
    {
        // The reply frame of QueryState and QueryVibrationSensitivity, null for other types.
        public global::Bluetooth.BluetoothCommandType type;
        public byte[] returnMsg;

        public MessageSentEventArgs(global::Bluetooth.BluetoothCommandType type, byte[] returnMsg)
        {
            this.type = type;
            this.returnMsg = returnMsg;
        }
    }
}
