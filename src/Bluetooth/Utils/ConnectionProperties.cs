/*
 * Holds one unit's connection and attribute handles; CommandQueueUtil tags every queued write with
 * connectionHandle and picks one of the three attribute handles as its target.
 */
using System;

namespace SMARTONEB.Bluetooth.Utils
{
    /// <summary>
    /// The connection to a unit and the attribute handles found by service discovery.
    /// </summary>
    class ConnectionProperties
    {
        public byte connectionHandle;
        /// <summary>
        /// Each UART queue first writes 01 00 here to switch notifications on.
        /// </summary>
        public UInt16 txCharateristicConfigHandle;
        public UInt16 rxCharateristicHandle;
        /// <summary>
        /// getDfuCommand writes its single command here, with no notification switch first.
        /// </summary>
        public UInt16 dfuCharacteristicHandle;

        public ConnectionProperties(byte connectionHandle, UInt16 txCharateristicConfigHandle, UInt16 rxCharateristicHandle, UInt16 dfuCharacteristicHandle)
        {
            this.connectionHandle = connectionHandle;
            this.txCharateristicConfigHandle = txCharateristicConfigHandle;
            this.rxCharateristicHandle = rxCharateristicHandle;
            this.dfuCharacteristicHandle = dfuCharacteristicHandle;
        }
    }
}
