/*
 * Drives the powder reduction end to end through files: raw files binned by angle, binned data
 * exported in Fullprof and GSAS layouts, and a Fullprof export read back. _Quarters builds four
 * points 0.25 degree apart with intensities doubling, so rebinned and exported values can be
 * traced by hand, and _TrimmedLines strips the padding the writers add so lines compare exactly.
 */
using System;
using System.IO;

using LANRIRIA.POWDER;
using Xunit;

namespace Tests
{
    public class PowderTests
    {
        private static PowderDataReduction _Quarters()
        {
            PowderDataReduction reduction = new PowderDataReduction(1, 4);
            reduction.SetBinnedDataSet(new double[] { 10, 10.25, 10.5, 10.75 }, new double[] { 100, 200, 400, 800 },
                                       new double[] { 10, 20, 30, 40 });
            return reduction;
        }

        private static string[] _TrimmedLines(string name)
        {
            return Array.ConvertAll(File.ReadAllText(name).Split('\n'), line => line.TrimEnd());
        }

        [Fact]
        public void BinDataFromFilesSortsMergesAndBinsByMonitor()
        {
            // The points at 10.00 and 10.01 fall within the 0.05 tolerance and the one at 10.2
            // stands alone, so two bins are expected once both files are sorted and merged.
            string a = TempFiles.Write("rawa.dat", "# run a\n10.20 50 1\n10.00 100 2\n");
            string b = TempFiles.Write("rawb.dat", "10.01 130 1\n");
            PowderDataReduction reduction = new PowderDataReduction();

            Assert.Equal(2, reduction.BinDataFromFiles(new[] { a, b }, 0.05));

            double[] twothetas = new double[2], intensities = new double[2], esds = new double[2];
            Assert.True(reduction.GetData(twothetas, intensities, esds));
            // The third raw column weights each point: (10.00 × 2 + 10.01 × 1) / 3 = 10.00333 and
            // (100 × 2 + 130 × 1) / 3 = 110, with ESD √(110 / 3) = 6.055; the lone point at 10.2
            // has weight 1 and ESD √50 = 7.071.
            Assert.Equal(10.00333, twothetas[0], 5);
            Assert.Equal(10.2, twothetas[1]);
            Assert.Equal(new double[] { 110, 50 }, intensities);
            Assert.Equal(Math.Sqrt(110.0 / 3), esds[0]);

            string fullprof = TempFiles.PathOf("binned.dat");
            Assert.True(reduction.ExportInFullprofFormat(fullprof));
            Assert.Equal(new[] { "10.003    110.000   6.055", "10.200    50.000    7.071", "" }, _TrimmedLines(fullprof));
        }

        [Fact]
        public void ReBinForGSASInterpolatesToTheUserStepInTheESDLayout()
        {
            string name = TempFiles.PathOf("user.gsa");

            // A step of 0.125 from 10 to 10.75 gives 7 points interpolated linearly, such as 150
            // between 100 and 200.
            _Quarters().ReBinForGSAS(0.125, name, true);

            // The header gives the point count, the count of five-pair records (7 points need 2),
            // and start and step in hundredths of a degree, 1000 and 12.5.
            Assert.Equal(new[] { "", "BANK 1 7 2 CONST 1000.000   12.500 0 0 ESD",
                                 "  100.00   10.00  150.00   15.00  200.00   20.00  300.00   25.00  400.00   30.00",
                                 "  600.00   35.00  800.00   40.00" }, _TrimmedLines(name));
        }

        [Fact]
        public void ReBinForGSASTakesTheMeanSpacingInFXYE()
        {
            string name = TempFiles.PathOf("auto.gsa");

            // A step of 0 takes the mean spacing, 0.25 degree or 25 hundredths, and FXYE writes
            // one point per line, so 4 records.
            _Quarters().ReBinForGSAS(0, name, false);

            string[] lines = _TrimmedLines(name);
            Assert.Equal("BANK 1 4 4 CONST 1000 25 0 0 FXYE", lines[1]);
            Assert.Equal("1000.000  100.000   10.000", lines[2]);
            Assert.Equal("1075.000  800.000   40.000", lines[5]);
        }

        [Fact]
        public void ReBinForGSASTakesMoreThan32767Points()
        {
            string name = TempFiles.PathOf("fine.gsa");
            PowderDataReduction reduction = new PowderDataReduction(1, 2);
            reduction.SetBinnedDataSet(new double[] { 10, 13.3 }, new double[] { 100, 430 }, new double[] { 10, 43 });

            // From 10 to 13.3 at 0.0001 there are 33001 points, above the 32767 limit of a 16-bit
            // signed integer, in 6601 records of five.
            reduction.ReBinForGSAS(0.0001, name, true);

            Assert.Equal("BANK 1 33001 6601 CONST 1000.000    0.010 0 0 ESD", _TrimmedLines(name)[1]);
        }

        [Fact]
        public void ImportFromPowderDataFileReadsBackAFullprofExport()
        {
            string name = TempFiles.PathOf("roundtrip.dat");
            _Quarters().ExportInFullprofFormat(name);
            PowderDataReduction reduction = new PowderDataReduction();

            reduction.ImportFromPowderDataFile(name);

            Assert.Equal(4, reduction.GetBinnedDataSize());
            double[] twothetas = new double[4], intensities = new double[4], esds = new double[4];
            Assert.True(reduction.GetData(twothetas, intensities, esds));
            Assert.Equal(new double[] { 10, 10.25, 10.5, 10.75 }, twothetas);
            Assert.Equal(new double[] { 100, 200, 400, 800 }, intensities);
            Assert.Equal(new double[] { 10, 20, 30, 40 }, esds);
        }

        [Fact]
        public void SetBinnedDataSetTakesTheSizeOfASmallerDataSet()
        {
            string name = TempFiles.PathOf("smaller.gsa");
            PowderDataReduction reduction = new PowderDataReduction(2, 5);

            // The constructor is given 5, yet a three-point set is accepted and reported as size
            // 3; 10 to 10.5 at 0.125 then gives 5 points in one record.
            reduction.SetBinnedDataSet(new double[] { 10, 10.25, 10.5 }, new double[] { 100, 200, 400 },
                                       new double[] { 10, 20, 30 });

            Assert.Equal(3, reduction.GetBinnedDataSize());
            reduction.ReBinForGSAS(0.125, name, true);
            Assert.Equal("BANK 1 5 1 CONST 1000.000   12.500 0 0 ESD", _TrimmedLines(name)[1]);
        }

        [Fact]
        public void ErrorPathsOfTheReduction()
        {
            PowderDataReduction reduction = new PowderDataReduction();
            double[] two = new double[2];

            // Without constructor arguments SetBinnedDataSet throws with a message naming
            // SetDatasetParameters, lengths 2, 2 and 3 make BinRawData return false rather than
            // throw, and zero points per line makes the ESD writer throw.
            Exception e = Assert.Throws<Exception>(() => reduction.SetBinnedDataSet(two, two, two));
            Assert.Contains("Call SetDatasetParameters()", e.Message);
            Assert.False(reduction.BinRawData(two, two, new double[3], 0.1));
            e = Assert.Throws<Exception>(() => reduction.ExportInGSASFormatESD(TempFiles.PathOf("none.gsa"), two, two, two, 0));
            Assert.Equal("Cannot Take 0 Points Per Line", e.Message);
        }
    }
}
