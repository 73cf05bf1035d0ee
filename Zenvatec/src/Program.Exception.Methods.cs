/*
 * Reports application errors. LogError is the last-chance handler for unhandled exceptions; Main
 * registers it. It reports the error, disconnects manual connections and ends the process unless
 * the main form is running in scheduler mode. HandleError builds a text report from the exception
 * and the current session state, such as the user, the active property and the connection and
 * scheduler flags. It can write that report to a timestamped file on the desktop and email it, and
 * it always traces it. It then either logs the message to the appointment event log in scheduler
 * mode or shows a message box.
 */
using Zenvatec.TapWatch.Connectivity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Zenvatec
{
    public static partial class Program
    {
        /// <summary>
        /// Runs for exceptions that nothing else caught. It always writes the report file and
        /// allows the message box, although HandleError suppresses the box in scheduler mode.
        /// </summary>
        private static void LogError(object sender, UnhandledExceptionEventArgs e)
        {
            Utility.TraceInformation("LogError() entered.");
            HandleError((Exception)e.ExceptionObject, true, true);

            ManualConnectivityManager.DisconnectAll();

            // In scheduler mode the process is left running after the report; in every other case
            // it exits with code -1.
            if (Context.MainForm != null && Context.MainForm.InScheduler) return;
            Environment.Exit(-1);
        }

        /// <summary>Reports the error in the error report file.</summary>
        public static void HandleError(Exception exc, bool showMessageBox)
        {
            HandleError(exc, showMessageBox, true);
        }

        /// <summary>
        /// A failure while building the report or writing the file is traced and swallowed. The
        /// email, trace and UI steps below still run with whatever was built; version and message
        /// stay empty if the failure came before they were set.
        /// </summary>
        public static void HandleError(Exception exc, bool showMessageBox, bool writeFile)
        {
            string filePath = string.Empty;
            string exceptionReport = string.Empty;
            string version = string.Empty;
            string message = string.Empty;

            try {
                // If the Scheduler is running, the file at the filepath will need to be ready by the user with TapWatch exited.
                // Therefore creating a unique file name for the file path
                DateTime now = DateTime.Now;
                version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                // A null exception or an empty message falls back to the resource text, so the
                // subject and dialog always have something to show.
                message = exc != null && !string.IsNullOrEmpty(exc.Message) ? exc.Message : Properties.Resources.UnknownText;
                exceptionReport = "UTC:                    " + DateTime.UtcNow.ToString() + Environment.NewLine +
                                  "Assembly:               " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + " " + version + Environment.NewLine +
                                  "OS Version:             " + Environment.OSVersion.VersionString + Environment.NewLine +
                                  "User:                   " + Security.SecurityClient.GetUsernameAndRoleName() + Environment.NewLine +
                                  "Property:               " + (Context.ActiveProperty != null ? Context.ActiveProperty.Code : "none") + Environment.NewLine +
                                  "HowConnected:           " + DataLoggerClient.HowConnected + Environment.NewLine +
                                  "HowPreviouslyConnected: " + DataLoggerClient.HowPreviouslyConnected + Environment.NewLine +
                                  "IsManuallySynchronizing:" + ManualConnectivityManager.IsManuallySynchronizing + Environment.NewLine +
                                  "InScheduler:            " + (Context.MainForm != null && Context.MainForm.InScheduler) + Environment.NewLine +
                                  "Message:                " + message + Environment.NewLine +
                                  "Stack Trace:            " + Environment.NewLine + ((exc != null && !string.IsNullOrEmpty(exc.StackTrace) ? exc.StackTrace : "none") + Environment.NewLine + "-----------------------------------------------------------------------" + Environment.NewLine) + (exc != null ? exc.ToString() : "none") + Environment.NewLine + string.Empty;

                if (writeFile) {
                    // The name carries a zero-padded timestamp down to the second; for example
                    // 9:05:03 becomes the -090503 part after the date.
                    filePath = string.Format("{0}\\EVVIMEX-TW3-Error-{1:D4}{2:D2}{3:D2}-{4:D2}{5:D2}{6:D2}.txt", Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
                    StreamWriter sw = new StreamWriter(filePath);
                    sw.WriteLine(exceptionReport);

                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                Utility.TraceInformation("Program.HandleError:" + ex.Message);
            }

            string subject = string.Format("v{0} | {1}", version, message);
            // The email goes out only when the SMTP setting is on and a file was requested, so
            // calls with writeFile false are traced but never emailed.
            if (Properties.Settings.Default.UseSmtpClient && writeFile) SendEmail(subject, exceptionReport);

            Utility.TraceInformation(subject + "," + exceptionReport);

            // In scheduler mode no dialog is shown, whatever showMessageBox says, because the
            // message goes to the appointment event error log instead.
            if (Context.MainForm != null && Context.MainForm.InScheduler)
            {
                Context.MainForm.LogToAppointmentEventError(message);
            }
            else
            {
                if (showMessageBox)
                {
                    // The file path is included only when a file was requested; if writing it
                    // failed, the path may still be empty here.
                    TopMostMessageBox.Show("An unexpected error has occured:" +
                                           message + (writeFile ? ". Please email the file '" + filePath + "' to Zenvatec at support@vendor.example. Thank you." : string.Empty),
                                           "Fatal Error!",
                                           MessageBoxButtons.OK,
                                           MessageBoxIcon.Error,
                                           MessageBoxDefaultButton.Button1);
                }
            }
        }
    }
}
