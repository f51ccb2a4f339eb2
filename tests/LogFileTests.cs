/*
 * Checks the buffered loggers by reading their files back after each step. LogBase is driven
 * either in batches bracketed by Start and Stop, where a purge mode decides whether a batch
 * overwrites or appends, or without Start, where records stay in memory until a count is passed.
 * LowSpeedHardwareLogs holds tab-separated readings and writes them in blocks of 128 or when the
 * file name changes, including readings recorded before any name was set.
 */
using System;
using System.IO;

using LogFile;
using Xunit;

namespace Tests
{
    public class LogFileTests
    {
        [Fact]
        public void LogBasePurgeModeSwitchesBetweenOverwriteAndAppend()
        {
            string name = TempFiles.PathOf("mode.log");
            LogBase log = new LogBase(name, 1);
            // Each batch is Start(true), one Record and Stop, so the file read after a batch shows
            // what that batch left.
            Action<string> batch = message =>
            {
                log.Start(true);
                log.Record(message);
                log.Stop();
            };

            batch("batch one");
            batch("batch two");
            // Batch one still being present after batch two shows that the default mode appends.
            Assert.Contains("):  batch one\n", File.ReadAllText(name));

            log.SetFilePurgeModeToOverwrite(true);
            batch("batch three");
            string text = File.ReadAllText(name);
            Assert.DoesNotContain("batch two", text);
            Assert.Contains("batch three", text);

            log.SetFilePurgeModeToOverwrite(false);
            batch("batch four");
            text = File.ReadAllText(name);
            Assert.Contains("batch three", text);
            Assert.Contains("batch four", text);
        }

        [Fact]
        public void LogBaseWithoutThreadWritesOnlyPastTheLimit()
        {
            string name = TempFiles.PathOf("limit.log");
            LogBase log = new LogBase(name, 1);

            // Without Start, 1024 records leave the file empty; the 1025th writes all of them, the
            // earliest included.
            for (int i = 0; i < 1024; i++)
                log.Record("message " + i);
            Assert.Equal("", File.ReadAllText(name));

            log.Record("message 1024");
            string text = File.ReadAllText(name);
            Assert.Contains("message 0\n", text);
            Assert.Contains("message 1024\n", text);
        }

        [Fact]
        public void LogBaseRejectsAWriteIntervalOfZero()
        {
            Exception e = Assert.Throws<Exception>(() => new LogBase(TempFiles.PathOf("zero.log"), 0));
            Assert.Equal("Invalid Input of Writing Interval", e.Message);
        }

        [Fact]
        public void LowSpeedLogsWritesEvery128AndTheRestOnAFileChange()
        {
            string first = TempFiles.PathOf("lowspeed1.log");
            LowSpeedHardwareLogs log = new LowSpeedHardwareLogs();
            log.SetLogFileName(first);

            // 127 readings stay unwritten; the 128th writes all 128 lines at once, and the 129th
            // is held again.
            for (int i = 0; i < 127; i++)
                log.Record("t" + i, i, 2.5, 300);
            Assert.Equal("", File.ReadAllText(first));

            log.Record("t127", 127, 2.5, 300);
            log.Record("t128", 128, 2.5, 300);
            string[] lines = File.ReadAllLines(first);
            Assert.Equal(128, lines.Length);
            Assert.Equal("t127\t127\t2.5\t300", lines[127]);

            // Changing the file name writes the held reading to the old file, as its 129th line.
            log.SetLogFileName(TempFiles.PathOf("lowspeed2.log"));
            Assert.Equal("t128\t128\t2.5\t300", File.ReadAllLines(first)[128]);
        }

        [Fact]
        public void LowSpeedLogsKeepsReadingsRecordedBeforeAFileName()
        {
            LowSpeedHardwareLogs log = new LowSpeedHardwareLogs();
            for (int i = 0; i < 128; i++)
                log.Record("t" + i, i, 2.5, 300);

            string name = TempFiles.PathOf("lowspeed3.log");
            // The 128 readings taken with no file name are kept, so the first write after naming
            // holds 129 lines starting from t0.
            log.SetLogFileName(name);
            log.Record("t128", 128, 2.5, 300);

            string[] lines = File.ReadAllLines(name);
            Assert.Equal(129, lines.Length);
            Assert.Equal("t0\t0\t2.5\t300", lines[0]);
        }
    }
}
