using System;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;

namespace SMARTONEB.Serial
{
    public static class SerialUtil
    {
        /// <summary>
        /// Writes the frame to the unit on comPort and reads its reply AA LEN ... CRClo CRChi,
        /// trying up to tries times. Returns the reply (LEN bytes, CRC and echoed command
        /// checked), or null when every try failed.
        /// </summary>
        public static byte[] runSerialCommand(byte[] txBuffer, string comPort, int tries, int timeoutMs, string description, bool showErrorMessage)
        {
            GeneralLogWrite logWrite = GeneralLogWrite.getInstance();
            byte[] RXBuffer = new byte[50];
            for (int tryNo = 1; tryNo <= tries; tryNo++)
            {
                try
                {
                    using (SerialPort serialPort = new SerialPort(comPort, 9600, Parity.None, 8, StopBits.One))
                    {
                        serialPort.DtrEnable = true;
                        serialPort.Open();
                        Thread.Sleep(1500);
                        serialPort.Write(txBuffer, 0, txBuffer[1]);
                        serialPort.ReadTimeout = timeoutMs;
                        // Byte by byte: a first byte other than AA starts the frame again, and the
                        // length byte says where it ends.
                        int count = 0;
                        while (count < 2 || count < RXBuffer[1])
                        {
                            serialPort.Read(RXBuffer, count, 1);
                            count = (RXBuffer[0] == 0xAA) ? count + 1 : 0;
                            if (count == 2 && (RXBuffer[1] < 5 || RXBuffer[1] > RXBuffer.Length))
                            {
                                throw new Exception("Length Error -> " + RXBuffer[1]);
                            }
                        }
                    }
                    byte[] reply = new byte[RXBuffer[1]];
                    Array.Copy(RXBuffer, reply, reply.Length);
                    if (!CRCFunctions.Check16CRC(reply))
                    {
                        throw new Exception("CRC Error -> 0x" + txBuffer[2].ToString("X"));
                    }
                    if (reply[2] != txBuffer[2])
                    {
                        throw new Exception("Response Error -> 0x" + txBuffer[2].ToString("X"));
                    }
                    return reply;
                }
                catch (Exception exc)
                {
                    logWrite.generalLogWriting(description + " " + comPort + " try " + tryNo + " of " + tries + ": " + exc.Message);
                }
            }
            if (showErrorMessage)
            {
                MessageBox.Show(description + " failed on " + comPort + ".", "Error");
            }
            return null;
        }
    }
}
