/*
 * Appends one line per call to Log/yyyyMMdd.log beside the program, creating the folder when
 * needed. Any failure to write is only printed to the console, so logging never throws to its
 * caller.
 */
using System;
using System.IO;

namespace Elmetro.Di.FileUpload.Api.Util
{
    /// <summary>
    /// Writes dated lines to a daily file in the Log folder beside the program.
    /// </summary>
    public class LogUtil
    {
        public void SaveErrorLog(String msg, String logger, String level)
        {
            try
            {
                String folder = Path.Combine(System.Windows.Forms.Application.StartupPath, "Log");
                Directory.CreateDirectory(folder);

                DateTime now = DateTime.Now;
                // The line holds the timestamp, the level in brackets, then logger and message,
                // e.g. "[ERROR] FileUpList - message".
                String line = String.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2} - {3}{4}", now, level, logger, msg, Environment.NewLine);
                File.AppendAllText(Path.Combine(folder, String.Format("{0:yyyyMMdd}.log", now)), line);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }
}
