/*
 * Appends timestamped lines to text files under the application's log folder, sorted into
 * subfolders by an optional sub-path, the log type and the current month, with one file per day,
 * hour or ten-minute slot. WriteLog builds the folder and file path from the current time, creates
 * any missing folders, then opens the file for appending. Any exception is caught and ignored, so
 * a failed write raises no error to the caller.
 */
using System;

namespace Better.Infrastructure.ThreadProject.Utility
{
    /// <summary>
    /// 文件记录日志
    /// </summary>
    public class TextLog : ILog
    {
        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="logContent">日志信息</param>
        /// <param name="logType">日志类型</param>
        /// <param name="fileCreateType">日志创建方式</param>
        public void WriteLog(string logContent, LogType logType, LogFileCreateType fileCreateType, string logPath)
        {
            try
            {
                string baseFilePath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\log";
                string filePath = string.Empty;

                if (!string.IsNullOrEmpty(logPath))
                {
                    baseFilePath = baseFilePath + "\\" + logPath;
                }

                // Each log type gets its own folder, e.g. log\orders\Error when logPath is
                // "orders".
                baseFilePath = baseFilePath + "\\" + logType.ToString();

                // Any other value leaves filePath empty, so opening the writer throws and the
                // catch below discards it.
                if (fileCreateType == LogFileCreateType.OneFileEveryDay)
                {
                    baseFilePath = baseFilePath + "\\" + DateTime.Now.ToString("yyyyMM");
                    filePath = baseFilePath + "\\" + DateTime.Now.ToString("yyyyMMdd") + ".txt";
                }
                else if (fileCreateType == LogFileCreateType.OneFileAnHour)
                {
                    baseFilePath = baseFilePath + "\\" + DateTime.Now.ToString("yyyyMM") + "\\" + DateTime.Now.ToString("yyyyMMdd");
                    // The hour is not zero-padded, so files are named 0.txt through 23.txt.
                    filePath = baseFilePath + "\\" + DateTime.Now.Hour.ToString() + ".txt";
                }
                else if (fileCreateType == LogFileCreateType.OneFilePerTenMinutes)
                {
                    baseFilePath = baseFilePath + "\\" + DateTime.Now.ToString("yyyyMM") + "\\" + DateTime.Now.ToString("yyyyMMdd") + "\\" + DateTime.Now.Hour.ToString();
                    filePath = baseFilePath + "\\" + WhichTenMinutes() + ".txt";
                }

                if (!System.IO.Directory.Exists(baseFilePath))
                {
                    System.IO.Directory.CreateDirectory(baseFilePath);
                }

                // Opens in append mode and creates the file if it is missing; it is closed even if
                // a write fails.
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(filePath, true))
                {
                    sw.WriteLine(DateTime.Now.ToString() + " " + logContent);
                    sw.Flush();
                }
            }
            catch
            {
            }
        }

        private string WhichTenMinutes()
        {

            // Integer division maps minutes to slots 1 to 6; minute 37 gives 37/10 + 1 = 4.
            return (DateTime.Now.Minute / 10 + 1).ToString();
        }
    }
}
