using System;
using System.IO;

namespace Logger
{
    /// <summary>
    /// Appends one timestamped line per call to a log file kept in the program's folder.
    /// </summary>
    public class ExceptionLogger
    {
        private static readonly object m_Lock = new object();
        private string m_strLogFilePath;

        public ExceptionLogger(string p_strLogFileName)
        {
            m_strLogFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, p_strLogFileName);
        }

        public void LogError(string p_strClassName, string p_strMethodName, Exception p_Exception)
        {
            LogError(p_strClassName, p_strMethodName, p_Exception == null ? null : p_Exception.GetType().Name + ": " + p_Exception.Message);
        }

        public void LogError(string p_strClassName, string p_strMethodName, string p_strMessage)
        {
            try
            {
                string l_strLine = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " | " + p_strClassName + " | " + p_strMethodName + " | " +
                    (p_strMessage ?? "").Replace("\r", " ").Replace("\n", " ");
                lock (m_Lock)
                {
                    File.AppendAllText(m_strLogFilePath, l_strLine + Environment.NewLine);
                }
            }
            catch (Exception)
            {
                // A log that cannot be written must not break the caller's own error handling.
            }
        }
    }
}
