/*
 * Exercises the file helpers against real files in the shared temporary folder: change detection
 * by last write time, parsing of whitespace-separated columns with comment lines, and writing
 * columns back as fixed-width padded lines. Each test writes its input through TempFiles, calls
 * one helper, then compares the file or the out lists with exact expected text or numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;

using TORRETEC.BRIRENIX.FILETOOLS;
using Xunit;

namespace Tests
{
    public class FileToolsTests
    {
        [Fact]
        public void NotUsedFileInformationSeesOnlyLaterWrites()
        {
            string name = TempFiles.Write("notused.txt", "a");
            // The file is dated an hour back and later an hour ahead, so the two stamps differ by
            // two hours whatever the clock's resolution.
            File.SetLastWriteTime(name, DateTime.Now.AddHours(-1));
            NotUsedFileInformation info = new NotUsedFileInformation(name);

            Assert.True(info.Exist());
            Assert.False(info.IsFileModified());
            File.SetLastWriteTime(name, DateTime.Now.AddHours(1));
            Assert.True(info.IsFileModified());
            Assert.False(new NotUsedFileInformation(TempFiles.PathOf("missing.txt")).Exist());
        }

        [Fact]
        public void ParseColumnDataFileSplitsColumnsAndComments()
        {
            string name = TempFiles.Write("columns.dat", "# head\n1 2 3 9\n\n  4\t5 6\n");
            List<double[]> columns;
            List<string> comments;

            DataFileParser.ParseColumnDataFile(name, 3, out columns, out comments);

            Assert.Equal(new[] { "# head" }, comments);
            Assert.Equal(new double[] { 1, 4 }, columns[0]);
            Assert.Equal(new double[] { 3, 6 }, columns[2]);
        }

        [Fact]
        public void ParseColumnDataFileThrowsOnAShortLine()
        {
            string name = TempFiles.Write("short.dat", "1 2 3\n# note\n4 5\n");
            List<double[]> columns;
            List<string> comments;

            Exception e = Assert.Throws<Exception>(() => DataFileParser.ParseColumnDataFile(name, 3, out columns, out comments));
            Assert.Contains("Line 2: 4 5", e.Message);
            // Opening with FileShare.None throws if the parser still holds the file after failing,
            // so this checks that its handle was released.
            File.Open(name, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
        }

        [Fact]
        public void WriteToColumnFileWritesCommentsThenFixedWidthRows()
        {
            string name = TempFiles.PathOf("written.dat");

            DataFileWriter.WriteToColumnFile(new List<double[]> { new double[] { 2.5, 3 }, new double[] { 10, 20 } },
                                             new List<string> { "# c" }, name, 80);

            // Rows are transposed from the columns, so row one holds 2.5 and 10, and every line,
            // the comment included, is padded to the 80-character width given.
            string[] lines = File.ReadAllText(name).Split('\n');
            Assert.Equal("# c".PadRight(80), lines[0]);
            Assert.Equal("2.500     10.000".PadRight(80), lines[1]);
            Assert.Equal("3.000     20.000".PadRight(80), lines[2]);
        }

        [Fact]
        public void WriteToMultipleColumnFilePutsSeveralSetsOnALine()
        {
            string name = TempFiles.PathOf("multiple.dat");

            DataFileWriter.WriteToMultipleColumnFile(new List<double[]> { new double[] { 1, 2, 3 }, new double[] { 4, 5, 6 } },
                                                     new List<string>(), name, 2, 80);

            // With two sets per line the rows (1,4), (2,5), (3,6) pack as 1 4 2 5 and then 3 6;
            // the empty comment list writes nothing and no newline follows the last line.
            Assert.Equal("    1.00    4.00    2.00    5.00".PadRight(80) + "\n" + "    3.00    6.00".PadRight(80),
                         File.ReadAllText(name));
        }
    }
}
