/*
 * Appends one comma-separated line of date, time and message to a fixed log file, creating the
 * file when absent. Callers share one instance from getInstance, and its lock keeps writes one at
 * a time. A write failure is shown in a message box rather than thrown.
 */
using System;
using System.IO;
using System.Security;
using System.Security.Policy;
using System.Security.Permissions;
using System.Windows.Forms;

namespace SMARTONEB
{
    public class GeneralLogWrite
    {
        private static GeneralLogWrite instance;
        private FileIOPermission filePermission;
        private object mutex;

        private GeneralLogWrite()
        {
           filePermission = new FileIOPermission (FileIOPermissionAccess.AllAccess, Path.GetFullPath("C:/Taltevia"));
           mutex = new Object();
        }
        public static GeneralLogWrite getInstance()
        {
           if (instance == null)
           {
               instance = new GeneralLogWrite();
           }
           return instance;
        }

        public void generalLogWriting(string Message)
        {
           lock (mutex)
           {
            if (!File.Exists(@"C:/Taltevia/Files/Error.Log2"))
            {
                // Disposing releases the handle that File.Create opens, so the writer can open the
                // file; this step is outside the try, so its failures reach the caller.
                File.Create(@"C:/Taltevia/Files/Error.Log2").Dispose();
            }
            try
            {
                // True appends instead of overwriting.
                using (StreamWriter w = new StreamWriter(@"C:/Taltevia/Files/Error.Log2", true))
                {
                    string NL = w.NewLine;
                    // One clock reading gives both the date and the time.
                    DateTime now = DateTime.Now;
                    w.Write(now.Date.ToShortDateString() + ",");
                    w.Write(now.ToLocalTime().ToString("HH:mm:ss") + ",");
                    w.Write(Message+NL);
                       
                }
            }
            catch (Exception err)
            {
                geminiConfigToolForm geminiFormBox = new geminiConfigToolForm();
                geminiFormBox.displayMessage(err.Message, "Error 37");
            }
           }
           
        }
    }
}
