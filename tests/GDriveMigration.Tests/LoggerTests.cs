/*
 * Checks that an ExceptionLogger built from a bare file name writes one line per LogError call
 * into that file in the test's base directory, for both the message and the exception overloads.
 * Each line must open with a millisecond timestamp. The GUID in the name gives every run a new
 * file, so no earlier log adds lines.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace GDriveMigration.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void LogError_AppendsTimestampedLineToItsFile()
        {
            string l_FileName = "LoggerTest_" + Guid.NewGuid().ToString("N") + ".log";
            string l_Path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, l_FileName);
            try
            {
                Logger.ExceptionLogger l_Logger = new Logger.ExceptionLogger(l_FileName);
                // The window starts one second early, and the upper bound below ends one second
                // late, so a stamp at either edge still passes.
                DateTime l_Before = DateTime.Now.AddSeconds(-1);

                l_Logger.LogError("SomeClass", "SomeMethod", "first message");
                l_Logger.LogError("SomeClass", "OtherMethod", new InvalidOperationException("second message"));

                string[] l_Lines = File.ReadAllLines(l_Path);
                Assert.Equal(2, l_Lines.Length);
                Assert.Contains("SomeClass", l_Lines[0]);
                Assert.Contains("SomeMethod", l_Lines[0]);
                Assert.Contains("first message", l_Lines[0]);
                Assert.Contains("OtherMethod", l_Lines[1]);
                Assert.Contains("second message", l_Lines[1]);
                foreach (string l_Line in l_Lines)
                {
                    // The first 23 characters match the pattern's length (10 for the date, 1
                    // space, 12 for the time), so ParseExact throws and fails the test unless the
                    // line opens with the stamp.
                    DateTime l_Stamp = DateTime.ParseExact(l_Line.Substring(0, 23), "yyyy-MM-dd HH:mm:ss.fff", null);
                    Assert.InRange(l_Stamp, l_Before, DateTime.Now.AddSeconds(1));
                }
            }
            finally
            {
                if (File.Exists(l_Path))
                    File.Delete(l_Path);
            }
        }
    }
}
