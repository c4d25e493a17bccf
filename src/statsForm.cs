/*
 * Builds a read-only diagnostic report for one device from a query-state response and lets the
 * user print it or save it as rich text. The constructor does all the building: it decodes the
 * mode byte, converts raw counters into day, hour and minute text, and appends each section as a
 * bold heading followed by a regular value. Printing is split across two print events that share
 * lines and linesPrinted: OnBeginPrint fills them from the box text, and OnPrintPage consumes them
 * page by page.
 */
using System;
using System.Runtime.InteropServices;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace SMARTONEB
{
    public partial class statsForm : Form
    {
        /// <summary>
        /// days, hours, minutes and seconds are scratch values overwritten by each time section;
        /// nothing carries over from one section to the next.
        /// </summary>
        private int days;
        private int minutes;
        int hours;
        int seconds;
        /// <summary>
        /// Index of the next line to draw. It persists between PrintPage events so each page
        /// continues where the previous one stopped.
        /// </summary>
        private int linesPrinted;
        /// <summary>
        /// Report text split into lines at the start of a print job and read by OnPrintPage.
        /// </summary>
        private string[] lines;

        /// <summary>
        /// Keeps the current font family and changes only size and style. After AppendText the
        /// selection is the empty caret at the end of the text, so this sets the font the next
        /// inserted text takes. Each heading is therefore wrapped in a Bold call before and a
        /// Regular call after.
        /// </summary>
        private void ModifyRTBFont(float size, FontStyle myFS)
        {
            statsRichTextBox.SelectionFont = new System.Drawing.Font(statsRichTextBox.SelectionFont.FontFamily,
                         size, myFS);
        }

        String passedESN_Text = String.Empty;
        GeneralLogWrite logWrite = GeneralLogWrite.getInstance();

        public statsForm(cQueryStateResponse passedQueryStateResponse, string passedESN_Text)
        {
            InitializeComponent();
            // With no response there is nothing to show: the user is told, the form is disposed,
            // and construction stops before any text is added.
            if (passedQueryStateResponse == null)
            {
                MessageBox.Show("Error in Displaying Diagnostic Info. Please Try Again", "Error", MessageBoxButtons.OK,
                                               MessageBoxIcon.Error);
                this.Dispose();
                return;
            }

            ModifyRTBFont(8, FontStyle.Bold);
            statsRichTextBox.AppendText("Diagnostic Information for ESN - " + passedESN_Text + "\n" + "\n");
            ModifyRTBFont(8, FontStyle.Regular);

            ModifyRTBFont(8, FontStyle.Bold);
            statsRichTextBox.AppendText("Current Mode:" + "\n");
            ModifyRTBFont(8, FontStyle.Regular);
            statsRichTextBox.AppendText("   ");
            ModifyRTBFont(8, FontStyle.Bold);
            // Assigning SelectedText inserts the word at the caret in bold, and the following
            // AppendText continues on the same line in regular weight.
            this.statsRichTextBox.SelectedText = "SMART";
            ModifyRTBFont(8, FontStyle.Regular);

            // Only the low five bits pick a named interval, and this test runs first. For example,
            // 0x12 reports the In Motion Interval even though its low four bits, 2, would also fit
            // the time-of-day range. If this test fails, the else-if below treats the low four
            // bits, when 1 through 12, as the time-of-day interval number, so 0x05 prints Time of
            // Day Interval 5.
            if ((passedQueryStateResponse.Mode & 0x1F) == 17
                || (passedQueryStateResponse.Mode & 0x1F) == 18
                || (passedQueryStateResponse.Mode & 0x1F) == 19
                || (passedQueryStateResponse.Mode & 0x1F) == 20) {
                switch (passedQueryStateResponse.Mode & 0x1f) {
                    case 17:
                        statsRichTextBox.AppendText( "ONE is in the At Rest Interval" + "\n" + "\n" ); 
                        break;
                    case 18:
                        statsRichTextBox.AppendText( "ONE is in the In Motion Interval" + "\n" + "\n" ); 
                        break;
                    case 19:
                        statsRichTextBox.AppendText( "ONE is in the Undesired Input State Interval" + "\n" + "\n" ); 
                        break;
                    case 20:
                        statsRichTextBox.AppendText( "ONE is in the Change of Location Area" + "\n" + "\n" ); 
                        break;
                }            
            }
                
            else if((passedQueryStateResponse.Mode & 0xF) > 0 && (passedQueryStateResponse.Mode & 0xF) < 13)
                    statsRichTextBox.AppendText("ONE is in Time of Day Interval " + (passedQueryStateResponse.Mode & 0xF).ToString() + "" + "\n" + "\n");

            else 
            {
                // Reached when the mode matches neither range, for example a low nibble of 0 or 13
                // to 15 with low five bits outside 17 to 20. The constructor returns here, so the
                // report keeps only its title and mode heading, and the form itself stays alive.
                MessageBox.Show("Error in Reading" + "\n" + "Diagnostic Data" + "\n" + "from SMARTONE", "Error", MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                return;
            }

            // Bit 0x80 lies outside both masks above, so it never changes the reported mode; 0x91
            // reports At Rest plus this battery warning.
            if ((passedQueryStateResponse.Mode & 0x80) == 0x80)
            {
                statsRichTextBox.AppendText("   ");
                ModifyRTBFont(8, FontStyle.Bold);
                this.statsRichTextBox.SelectedText = "SMART";
                ModifyRTBFont(8, FontStyle.Regular);
                statsRichTextBox.AppendText("ONE Battery is in need of replacement!!!" + "\n" + "\n" );
            }
            
            ModifyRTBFont(8, FontStyle.Bold);
            statsRichTextBox.AppendText("Time to End of Interval:" + "\n");
            ModifyRTBFont(8, FontStyle.Regular);

            // ExpectedWakeTime is split into whole days, then whole hours of the remainder, then
            // the minutes left over; the same three-step split is reused for the later time
            // values. If MINUTE_DAY is 1440 and MINUTE_HOUR is 60, a value of 1505 gives 1 day, 1
            // hour and 5 minutes.
            days = Convert.ToInt32(decimal.Floor(((decimal)(passedQueryStateResponse.ExpectedWakeTime) / CONST_Int.MINUTE_DAY)));
            hours = Convert.ToInt32(decimal.Floor((((decimal)(passedQueryStateResponse.ExpectedWakeTime) - (days * CONST_Int.MINUTE_DAY)) / CONST_Int.MINUTE_HOUR)));
            minutes = Convert.ToInt32(((decimal)(passedQueryStateResponse.ExpectedWakeTime) - (days * CONST_Int.MINUTE_DAY) - (hours * CONST_Int.MINUTE_HOUR)));
            // Writes the same breakdown to the console output, for this section only.
            Console.WriteLine("Interval Time Detected: Days - " + days + ", Hours - " + hours + ", Min - " + minutes);
            statsRichTextBox.AppendText("   " + days.ToString() + " day(s), " + hours.ToString() + " hour(s), " + minutes.ToString() + " min(s)" + "\n" + "\n");

            ModifyRTBFont(8, FontStyle.Bold);
            statsRichTextBox.AppendText("Time since last Input 1 Change to State of Interest:" + "\n");
            ModifyRTBFont(8, FontStyle.Regular);
            // Same day, hour and minute split as above, applied to the residual value without
            // scaling.
            days = Convert.ToInt32(decimal.Floor(((decimal)(passedQueryStateResponse.Contact1AccumResidual) / CONST_Int.MINUTE_DAY)));
            hours = Convert.ToInt32(decimal.Floor((((decimal)(passedQueryStateResponse.Contact1AccumResidual) - (days * CONST_Int.MINUTE_DAY)) / CONST_Int.MINUTE_HOUR)));
            minutes = Convert.ToInt32(((decimal)(passedQueryStateResponse.Contact1AccumResidual) - (days * CONST_Int.MINUTE_DAY) - (hours * CONST_Int.MINUTE_HOUR)));
            statsRichTextBox.AppendText("   " + days.ToString() + " day(s), " + hours.ToString() + " hour(s), " + minutes.ToString() + " min(s)" + "\n" + "\n");
            
            ModifyRTBFont(8, FontStyle.Bold);
            statsRichTextBox.AppendText("Time since last Input 2 Change to State of Interest:" + "\n");
            ModifyRTBFont(8, FontStyle.Regular);
            days = Convert.ToInt32(decimal.Floor(((decimal)(passedQueryStateResponse.Contact2AccumResidual) / CONST_Int.MINUTE_DAY)));
            hours = Convert.ToInt32(decimal.Floor((((decimal)(passedQueryStateResponse.Contact2AccumResidual) - (days * CONST_Int.MINUTE_DAY)) / CONST_Int.MINUTE_HOUR)));
            minutes = Convert.ToInt32(((decimal)(passedQueryStateResponse.Contact2AccumResidual) - (days * CONST_Int.MINUTE_DAY) - (hours * CONST_Int.MINUTE_HOUR)));
            statsRichTextBox.AppendText("   " + days.ToString() + " day(s), " + hours.ToString() + " hour(s), " + minutes.ToString() + " min(s)" + "\n" + "\n");

            ModifyRTBFont(8, FontStyle.Bold);
            statsRichTextBox.AppendText("GPS Mean Search Time:" + "\n");
            ModifyRTBFont(8, FontStyle.Regular);
            // Minutes is the quotient by SECONDS_MINUTE, and seconds is what remains after
            // subtracting those whole minutes.
            minutes = Convert.ToInt32((decimal)(passedQueryStateResponse.MeanSearch / CONST_Int.SECONDS_MINUTE));
            seconds = Convert.ToInt32((decimal)(passedQueryStateResponse.MeanSearch) - (minutes * CONST_Int.SECONDS_MINUTE));
            statsRichTextBox.AppendText("   " + minutes.ToString() + " min(s), " + seconds.ToString() + " second(s)" + "\n" + "\n");

            ModifyRTBFont(8, FontStyle.Bold);
            statsRichTextBox.AppendText("Number of GPS Failures Since Last Diagnostic Message:" + "\n");
            ModifyRTBFont(8, FontStyle.Regular);
            statsRichTextBox.AppendText("   " + passedQueryStateResponse.GPSFailCntr.ToString() + "" + "\n" + "\n");
            
            ModifyRTBFont(8, FontStyle.Bold);
            statsRichTextBox.AppendText("Number of Transmissions Since Last Diagnostic Message:" + "\n");
            ModifyRTBFont(8, FontStyle.Regular);
            statsRichTextBox.AppendText("   " + passedQueryStateResponse.NumberOfTransmissions.ToString() + "" + "\n" + "\n");
            
            ModifyRTBFont(8, FontStyle.Bold);
            statsRichTextBox.AppendText("Input 1 Accumulation Time:" + "\n");
            ModifyRTBFont(8, FontStyle.Regular);
            // 65535 marks this accumulator as disabled, and a notice is printed instead of a time.
            if (passedQueryStateResponse.Contact1Accum != 65535)
            {
                // The raw count is multiplied by 10 before the usual split, so one count equals
                // ten of the units used above. With 1440 and 60 as the constants, 150 becomes
                // 1500, shown as 1 day, 1 hour, 0 minutes.
                days = Convert.ToInt32(decimal.Floor(((((decimal)(passedQueryStateResponse.Contact1Accum) * 10)) / CONST_Int.MINUTE_DAY)));
                hours = Convert.ToInt32(decimal.Floor(((((decimal)(passedQueryStateResponse.Contact1Accum) * 10)) - (days * CONST_Int.MINUTE_DAY)) / CONST_Int.MINUTE_HOUR));
                minutes = Convert.ToInt32(((((decimal)(passedQueryStateResponse.Contact1Accum) * 10)) - (days * CONST_Int.MINUTE_DAY) - (hours * CONST_Int.MINUTE_HOUR)));
                statsRichTextBox.AppendText("   " + days.ToString() + " day(s), " + hours.ToString() + " hour(s), " + minutes.ToString() + " min(s)" + "\n" + "\n");
            }
            else
                statsRichTextBox.AppendText("   Input 1 Accumulation Time Disabled" + "\n" + "\n");

            ModifyRTBFont(8, FontStyle.Bold);
            statsRichTextBox.AppendText("Input 2 Accumulation Time:" + "\n");
            ModifyRTBFont(8, FontStyle.Regular);
            // Same 65535 marker and times-ten scaling as Input 1.
            if (passedQueryStateResponse.Contact2Accum != 65535)
            {
                days = Convert.ToInt32(decimal.Floor(((((decimal)(passedQueryStateResponse.Contact2Accum) * 10)) / CONST_Int.MINUTE_DAY)));
                hours = Convert.ToInt32(decimal.Floor(((((decimal)(passedQueryStateResponse.Contact2Accum) * 10)) - (days * CONST_Int.MINUTE_DAY)) / CONST_Int.MINUTE_HOUR));
                minutes = Convert.ToInt32(((((decimal)(passedQueryStateResponse.Contact2Accum) * 10)) - (days * CONST_Int.MINUTE_DAY) - (hours * CONST_Int.MINUTE_HOUR)));
                statsRichTextBox.AppendText("   " + days.ToString() + " day(s), " + hours.ToString() + " hour(s), " + minutes.ToString() + " min(s)" + "\n" + "\n");
            }
            else
                statsRichTextBox.AppendText("   Input 2 Accumulation Time Disabled" + "\n" + "\n");

            ModifyRTBFont(8, FontStyle.Bold);
            statsRichTextBox.AppendText("Vibration Accumulation Time:" + "\n");
            ModifyRTBFont(8, FontStyle.Regular);
            // Vibration uses the same marker and scaling.
            if (passedQueryStateResponse.VibAccum != 65535)
            {
                days = Convert.ToInt32(decimal.Floor(((((decimal)(passedQueryStateResponse.VibAccum) * 10)) / CONST_Int.MINUTE_DAY)));
                hours = Convert.ToInt32(decimal.Floor(((((decimal)(passedQueryStateResponse.VibAccum) * 10)) - (days * CONST_Int.MINUTE_DAY)) / CONST_Int.MINUTE_HOUR));
                minutes = Convert.ToInt32(((((decimal)(passedQueryStateResponse.VibAccum) * 10)) - (days * CONST_Int.MINUTE_DAY) - (hours * CONST_Int.MINUTE_HOUR)));
                statsRichTextBox.AppendText("   " + days.ToString() + " day(s), " + hours.ToString() + " hour(s), " + minutes.ToString() + " min(s)" + "\n" + "\n");
            }
            else
                statsRichTextBox.AppendText("   Vibration Accumulation Time Disabled" + "\n" + "\n");

            ModifyRTBFont(8, FontStyle.Bold);
            statsRichTextBox.AppendText("Input 1 Count Value:" + "\n");
            ModifyRTBFont(8, FontStyle.Regular);
            // For the counts, the disabled marker is 255 rather than 65535.
            if (passedQueryStateResponse.Contact1Count != 255)
                statsRichTextBox.AppendText("   " + passedQueryStateResponse.Contact1Count.ToString() + "" + "\n" + "\n");
            else
                statsRichTextBox.AppendText("   Input 1 Count Disabled" + "\n" + "\n");

            ModifyRTBFont(8, FontStyle.Bold);
            statsRichTextBox.AppendText("Input 2 Count Value:" + "\n");
            ModifyRTBFont(8, FontStyle.Regular);
            // The last section ends with a single newline, so the report has no trailing blank
            // line.
            if (passedQueryStateResponse.Contact2Count != 255)
                statsRichTextBox.AppendText("   " + passedQueryStateResponse.Contact2Count.ToString() + "" + "\n" + "\n");
            else
                statsRichTextBox.AppendText("   Input 2 Count Disabled" + "\n");
        }

        /// <summary>
        /// Runs once before the first page of each job. When the dialog's range is Selection, only
        /// the highlighted text is printed; otherwise the whole report is. Lines split on '\n' lose
        /// any trailing '\r', and linesPrinted is reset so a repeated print starts again at the
        /// first line.
        /// </summary>
        private void OnBeginPrint(Object sender, PrintEventArgs e)
        {
            char[] param = { '\n' };

            if (statsPrintDialog.PrinterSettings.PrintRange == PrintRange.Selection)
                lines = statsRichTextBox.SelectedText.Split(param);
            else
                lines = statsRichTextBox.Text.Split(param);

            int i = 0;
            char[] trimParam = { '\r' };
            foreach (string s in lines)
                lines[i++] = s.TrimEnd(trimParam);

            linesPrinted = 0;
        }

        private void OnPrintPage(Object sender, PrintPageEventArgs e)
        {
            int x = e.MarginBounds.Left;
            int y = e.MarginBounds.Top;
            // Lines advance a fixed 15 units, whatever the font height, starting at the top-left
            // margin. The brush is released when the page is done.
            using (Brush b = new SolidBrush(statsRichTextBox.ForeColor))
            while (linesPrinted < lines.Length)
            {
                e.Graphics.DrawString(lines[linesPrinted++], statsRichTextBox.Font, b, x, y);
                y += 15;
                if (y >= e.MarginBounds.Bottom)
                {
                    e.HasMorePages = true;
                    break;
                }
                // Cleared after each line that fits, so when the loop runs out of lines the job
                // ends.
                e.HasMorePages = false;
           }
        }

        /// <summary>
        /// Print is called only when the user confirms the dialog; it raises the BeginPrint and
        /// PrintPage events handled above.
        /// </summary>
        private void printStatsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (statsPrintDialog.ShowDialog() == DialogResult.OK)
                statsPrintDocument.Print();
        }

        /// <summary>
        /// Saves the box contents as RTF, so the bold headings survive. RestoreDirectory puts the
        /// process's current directory back after the dialog closes, and the using block disposes
        /// the dialog.
        /// </summary>
        private void saveStatsToTextFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog saveStatsFileDialog = new SaveFileDialog())
            {
                saveStatsFileDialog.AddExtension = true;
                saveStatsFileDialog.DefaultExt = "rtf";
                saveStatsFileDialog.Filter = "Text File|*.rtf";
                saveStatsFileDialog.InitialDirectory = @"C:/";
                saveStatsFileDialog.RestoreDirectory = true;
                saveStatsFileDialog.Title = "Save SMARTONE Diagnostic as Rich Text File";

                if (saveStatsFileDialog.ShowDialog() == DialogResult.OK)
                    statsRichTextBox.SaveFile(saveStatsFileDialog.FileName, RichTextBoxStreamType.RichText);
            }
        }

        private void statsForm_Load(object sender, EventArgs e)
        {
            // Activate brings the form to the front when it loads; the constructor has already
            // left the caret after the last appended text.
            Activate();
            statsRichTextBox.Select(0, 0); //Place cursor at Beginning of Text in RTB box
        }
    }
}
