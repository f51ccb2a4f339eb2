/*
 * Checks the shared utilities: the protected file import of FileParser through a test subclass,
 * the change tracking of FileInformation, the two in-place sorts that carry satellite arrays along
 * with their keys, and the merge of two sorted key arrays with their satellites. Both sorts are
 * run in each direction, and the tests also cover empty and single-element arrays and whether the
 * descending bubble sort keeps equal keys in order.
 */
using System;
using System.Collections.Generic;
using System.IO;

using BRIRENIX.Utilites;
using Xunit;

namespace Tests
{
    public class UtilitesTests
    {
        /// <summary>
        /// A caller's class derived from FileParser, reaching its protected members.
        /// </summary>
        private class LineFile : FileParser
        {
            public List<string> Lines
            {
                get
                {
                    return mLines;
                }
            }

            /// <summary>
            /// Exposes the protected _ImportFile, which returns whether the read succeeded and sets
            /// errormessage.
            /// </summary>
            public bool Import(string filename, out string errormessage)
            {
                return _ImportFile(filename, out errormessage);
            }
        }

        [Fact]
        public void ImportFileReplacesTheLinesOrFailsWithAMessage()
        {
            LineFile file = new LineFile();
            string errormessage;

            Assert.True(file.Import(TempFiles.Write("old.txt", "old\n"), out errormessage));
            // The second import replaces the lines of the first; the inner blank line is kept as
            // an empty string and the final newline adds no line.
            Assert.True(file.Import(TempFiles.Write("three.txt", "one\n\nthree\n"), out errormessage));
            Assert.Equal("", errormessage);
            Assert.Equal(new[] { "one", "", "three" }, file.Lines);

            // A missing file gives false and a message that names the file.
            Assert.False(file.Import(TempFiles.PathOf("absent.txt"), out errormessage));
            Assert.Contains("absent.txt", errormessage);
        }

        [Fact]
        public void FileInformationReportsEachChangeOnceAndASwitch()
        {
            string first = TempFiles.Write("info1.txt", "a");
            string second = TempFiles.Write("info2.txt", "b");
            FileInformation info = new FileInformation();

            // An empty name is refused; an existing file is accepted and Exit reports that it
            // exists.
            Assert.False(info.SetFileName(""));
            Assert.True(info.SetFileName(first));
            Assert.True(info.Exit);
            Assert.False(info.IsFileModified());

            // Moving the write time 10 seconds on makes the next check true; the check after that
            // on the same file is false, so each change is reported once and LastModifedTime takes
            // the new stamp.
            File.SetLastWriteTime(first, File.GetLastWriteTime(first).AddSeconds(10));
            Assert.True(info.IsFileModified());
            Assert.False(info.IsFileModified(first));
            Assert.Equal(File.GetLastWriteTime(first), info.LastModifedTime);

            // Asking about another file counts as a modification and switches CurrentFile to it.
            Assert.True(info.IsFileModified(second));
            Assert.Equal(second, info.CurrentFile);
        }

        [Theory]
        [InlineData(false, true)]
        [InlineData(false, false)]
        [InlineData(true, true)]
        [InlineData(true, false)]
        public void SortsMoveSatellitesWithTheKeys(bool quick, bool ascending)
        {
            double[] keys = { 3, 1, 2 };
            double[] satellite = { 30, 10, 20 };
            List<double[]> sarrays = new List<double[]> { satellite };

            if (quick)
                SortingUtilities.QuickSort(keys, sarrays, ascending);
            else
                SortingUtilities.BubbleSort(keys, sarrays, ascending);

            double[] expected = ascending ? new double[] { 1, 2, 3 } : new double[] { 3, 2, 1 };
            Assert.Equal(expected, keys);
            // Each satellite value is ten times its key, so the relation holds after sorting only
            // if every satellite moved with its key.
            Assert.Equal(Array.ConvertAll(expected, k => k * 10), satellite);
        }

        [Fact]
        public void BubbleSortDescendingKeepsEqualKeysInOrder()
        {
            // Keys 1, 2, 1, 3 sorted descending give 3, 2, 1, 1; satellite 10 staying before 11
            // shows that equal keys keep their order.
            double[] keys = { 1, 2, 1, 3 };
            double[] satellite = { 10, 20, 11, 30 };

            SortingUtilities.BubbleSort(keys, new List<double[]> { satellite }, false);

            Assert.Equal(new double[] { 30, 20, 10, 11 }, satellite);
        }

        [Fact]
        public void QuickSortTakesEmptyAndSingleArrays()
        {
            double[] single = { 5 };

            // An empty array and a one-element array are sorted without error, the single element
            // left as it was.
            SortingUtilities.QuickSort(new double[0], new List<double[]> { new double[0] }, true);
            SortingUtilities.QuickSort(single, new List<double[]> { new double[] { 50 } }, false);

            Assert.Equal(new double[] { 5 }, single);
        }

        [Fact]
        public void MergeSortedArraysInterleavesKeysAndSatellites()
        {
            double[] merged;
            List<double[]> satellites;

            // Keys 1 4 5 and 2 3 interleave into 1 to 5, each satellite following its key.
            MergingUtilties.MergeSortedArrays(new double[] { 1, 4, 5 }, new List<double[]> { new double[] { 10, 40, 50 } },
                                              new double[] { 2, 3 }, new List<double[]> { new double[] { 20, 30 } },
                                              out merged, out satellites);

            Assert.Equal(new double[] { 1, 2, 3, 4, 5 }, merged);
            Assert.Equal(new double[] { 10, 20, 30, 40, 50 }, satellites[0]);
        }
    }
}
