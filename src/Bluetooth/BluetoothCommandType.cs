namespace Bluetooth
{
    /// <summary>
    /// The operation a BluetoothCommand call runs. It is reported back with errors and replies.
    /// </summary>
    public enum BluetoothCommandType
    {
        DetectDevice,
        ReadConfiguration,
        SaveConfiguration,
        QueryState,
        QueryVibrationSensitivity
    }
}
