/*
 * Starts a single-instance Windows Forms application. A named system mutex decides whether this
 * process is the first one. Only then is the configuration form shown, with the first command-line
 * argument passed in as its file name when there is one. Exceptions thrown while building or
 * running the form are shown in a message box listing the exception's details. A CRC-16 routine
 * over a byte range is also provided.
 */
namespace SMARTONEB
{
    using System;
    using System.Threading;
    using System.Windows.Forms;

    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            bool createdNew = true;
            // Because this process asks for initial ownership of the named mutex, a later process
            // sees createdNew as false while this one holds it. The using block keeps the mutex
            // held until the form closes and Main returns.
            using (Mutex mutex = new Mutex(true, "SMARTONEB", out createdNew))
            {
                if (!createdNew)
                {
                    MessageBox.Show("Another instance is already running!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    // No message loop has started at this point, so Main falls through and the
                    // process ends.
                    Application.Exit();
                }
                else if (args.Length > 0)
                {
                    try
                    {
                        Application.EnableVisualStyles();
                        Application.SetCompatibleTextRenderingDefault(false);
                        geminiConfigToolForm form = new geminiConfigToolForm();
                        // Only the first argument is read, and any further arguments are ignored.
                        form.fileName = Convert.ToString(args[0]);
                        GC.KeepAlive(mutex);
                        Application.Run(form);
                    }
                    catch (Exception exception)
                    {
                        MessageBox.Show("Program Execution Failed. Contact Fabrikam!" + Environment.NewLine + "Message:" + Environment.NewLine + exception.Message + Environment.NewLine + "HelpLink:" + Environment.NewLine + 
                            exception.HelpLink + Environment.NewLine + "InnerException:" + Environment.NewLine + exception.InnerException + Environment.NewLine + "Source:" + Environment.NewLine + 
                            exception.Source + Environment.NewLine + "StackTrace:" + Environment.NewLine + exception.StackTrace + Environment.NewLine + "TargetSite:" + 
                            Environment.NewLine + exception.TargetSite + Environment.NewLine + exception.Data, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
                else
                {
                    try
                    {
                        Application.EnableVisualStyles();
                        Application.SetCompatibleTextRenderingDefault(false);
                        geminiConfigToolForm form = new geminiConfigToolForm();
                        GC.KeepAlive(mutex);
                        Application.Run(form);
                    }
                    catch (Exception exception)
                    {
                        MessageBox.Show("Program Execution Failed. Contact Contoso!" + Environment.NewLine + exception.Message + Environment.NewLine + exception.HelpLink + Environment.NewLine + 
                            exception.InnerException + Environment.NewLine + exception.Source + Environment.NewLine + exception.StackTrace + 
                            Environment.NewLine + exception.TargetSite + Environment.NewLine + exception.Data, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
            }
        }

        /// <summary>
        /// Computes a reflected CRC-16 over data[startIndex, startIndex + length). Each byte is
        /// XORed into the low bits and then shifted out one bit at a time, with 0x8408 (the
        /// bit-reversed 0x1021 polynomial) XORed in whenever a 1 bit drops off.
        /// </summary>
        public static ushort GetChecksum(byte[] data, int startIndex, int length)
        {
            byte bit;
            ushort dataByte;
            // The register starts at all ones, and the result is complemented on return.
            ushort crc = 0xffff;
            // An empty range returns 0 before the argument check runs, so a null array with length
            // 0 does not throw.
            if (length == 0)
            {
                return 0;
            }
            if ((data == null) || ((startIndex + length) > data.Length))
            {
                throw new Exception("Invalid parameter for crc calculation");
            }
            int i = 0;
            do
            {
                // startIndex is advanced in step with i, so the loop reads exactly length bytes
                // starting at the caller's index.
                dataByte = data[startIndex++];
                crc = (ushort) (crc ^ dataByte);
                for (bit = 8; bit > 0; bit = (byte) (bit - 1))
                {
                    if ((crc & 1) != 0)
                    {
                        crc = (ushort) ((crc >> 1) ^ 0x8408);
                        continue;
                    }
                    crc = (ushort) (crc >> 1);
                }
                i++;
            }
            while (i < length);
            return (ushort)~crc;
        }
    }
}
