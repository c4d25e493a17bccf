using System;

namespace SMARTONEB
{
    /// <summary>
    /// Array holding the error entries occurred during general response
    /// </summary>
    public static class sCOMSError
    {
        /// <summary>
        /// Array holding the error entries occurred during general response
        /// </summary>
        public static string[] sErrorCOMsArray;

        /// <summary>
        /// Array of strings holding the instantaneous value of errors occurred during general response
        /// </summary>
        public static string[] sErrorArray;

        /// <summary>
        /// Array of strings copying the value of errors occurred during general response.
        /// </summary>
        public static string[] copyErrorCOMsArray;

        /// <summary>
        /// Array of strings copying the value of errors occurred during general response
        /// </summary>
        public static string[] copyErrorArray;

        /// <summary>
        /// Indicates a CRC Error has occurred
        /// </summary>
        public static bool sCRCErrorFlag;

        /// <summary>
        /// Lock object guarding access to the string arrays
        /// </summary>
        private static object locker = new object();

        /// <summary>
        /// Reserve memories during instantiation
        /// </summary>
        public static void InstantiateArrays()
        {
            // All four arrays start with one slot each, so that setArraySize and Clear have
            // something to work on. Calling either one before this throws NullReferenceException.
            lock (locker)
            {
                copyErrorArray = new string[1];
                sErrorArray = new string[1];

                copyErrorCOMsArray = new string[1];
                sErrorCOMsArray = new string[1];
            }
        }

        /// <summary>
        /// Resize the strings according to the number of records
        /// </summary>
        /// <param name="Count">Number of encounters for transmitter(s) detection in MotionCOL</param>
        public static void setArraySize(int Count)
        {
            lock (locker)
            {
                // All four arrays are resized together, based only on copyErrorArray's length, so
                // they must always have equal sizes. Growth is to Count*10 and happens only when
                // the current length is at most that value. For Count=3, a length of 1 becomes 30.
                // Shrinking never happens, and existing entries are kept.
                if (copyErrorArray.Length <= (Count * 10))
                {
                    Array.Resize<string>(ref copyErrorArray, (Count * 10));
                    Array.Resize<string>(ref copyErrorCOMsArray, (Count * 10));
                    Array.Resize<string>(ref sErrorArray, (Count * 10));
                    Array.Resize<string>(ref sErrorCOMsArray, (Count * 10));
                }
            }
        }

        /// <summary>
        /// Clear General response buffer data
        /// </summary>
        public static void Clear()
        {
            lock (locker)
            {
                // Clearing nulls every entry but keeps the array lengths, and it resets the CRC
                // flag under the same lock.
                Array.Clear(copyErrorArray, 0, copyErrorArray.Length);
                Array.Clear(copyErrorCOMsArray, 0, copyErrorCOMsArray.Length);
                Array.Clear(sErrorArray, 0, sErrorArray.Length);
                Array.Clear(sErrorCOMsArray, 0, sErrorCOMsArray.Length);

                sCRCErrorFlag = false;
            }
        }
    }
}
