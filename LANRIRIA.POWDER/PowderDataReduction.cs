using System;
using System.Collections.Generic;

using TORRETEC.BRIRENIX.FILETOOLS;
using BRIRENIX.Utilites;

namespace LANRIRIA.POWDER
{
    /// <summary>
    /// Class to reduce multiple powder diffration data set
    /// Most of the operation will be carried out in a matrix form,
    /// as all the data begin..
    /// Also it handles the reduction of a single data file:
    /// it will call a different class to process a single datafile,
    /// with the arrays
    /// and the results will be used for dataset reduction
    /// </summary>
    public class PowderDataReduction
    {
        private int mMaxDatasetSize;
        private int mMaxDatasetNumber;

        private double[] mBinnedTwoThetas;
        private double[] mBinnedIntensities;
        private double[] mBinnedEsts;

        // consider arrays as 
        // i-th run i-th pt: mRawXXX[j][i]
        // intensity *or* monitor *or* esd *or* blah
        private double[][] mRawTwoThetas;
        private double[][] mRawIntensities;
        private double[][] mRawEsds;

        /// <summary>
        /// construct an object without initializing its size
        /// </summary>
        public PowderDataReduction()
        {
            mMaxDatasetNumber = 0;

            mMaxDatasetSize = 0;

            return;
        }

        /// <summary>
        /// construct an object as given maximum number of input dataset (as numbindata)
        /// and maximum size of dataset and initialize it as new empty
        /// </summary>
        /// <param name="numbindata"></param>
        /// <param name="datasize"></param>
        public PowderDataReduction(int numbindata, int datasize)
            : this()
        {
            // set up size
            mMaxDatasetNumber = numbindata;
            mMaxDatasetSize = datasize;

            // initialize 
            _Init();

            return;
        }

        /// <summary>
        /// Write a closing message on finalization
        /// </summary>
        ~PowderDataReduction()
        {
            // The finalizer runs on the garbage collector's thread, at an unspecified time or not
            // at all.
            System.Console.WriteLine("Close Powder Data Reduction: Stop Log File");
        }

        /// <summary>
        /// Close
        /// </summary>
        public void Close()
        {
            return;
        }

        /// <summary>
        /// Set dataset parameter and initialize them
        /// </summary>
        /// <param name="numbindata"></param>
        /// <param name="datasize"></param>
        public void SetDatasetParameters(int numbindata, int datasize)
        {
            mMaxDatasetNumber = numbindata;
            mMaxDatasetSize = datasize;

            // initialize
            _Init();

            return;
        }

        /// <summary>
        /// Set BinnedDataSet
        /// including binned 2thetas, intensities and estimated standard deviations
        /// </summary>
        /// <param name="twothetas"></param>
        /// <param name="intensities"></param>
        /// <param name="esds"></param>
        public void SetBinnedDataSet(double[] twothetas, double[] intensities, double[] esds)
        {
            string errmsg;

            if (mBinnedTwoThetas == null)
            {
                errmsg = string.Format("Object PowderDataProcess Not Be Initialized Completely Yet!  " +
                    "Call SetDatasetParameters()");
                throw new Exception(errmsg);
            }

            // The storage takes the length of the data set handed in, so Length reports its size
            // and no stale values are left beyond it.
            if (mBinnedTwoThetas.Length != twothetas.Length
                || mBinnedIntensities.Length != intensities.Length
                || mBinnedEsts.Length != esds.Length)
            {
                int max_n = Math.Max(twothetas.Length, Math.Max(intensities.Length, esds.Length));
                mBinnedTwoThetas = new double[max_n];
                mBinnedIntensities = new double[max_n];
                mBinnedEsts = new double[max_n];
            }

            // The loop is driven by the length of twothetas alone, so intensities and esds must be
            // at least that long.
            for (int i = 0; i < twothetas.Length; i++)
            {
                mBinnedTwoThetas[i] = twothetas[i];
                mBinnedIntensities[i] = intensities[i];
                mBinnedEsts[i] = esds[i];
            }

            return;
        }

        /// <summary>
        /// Import powder data from an existing powder data file
        /// </summary>
        /// <param name="filename"></param>
        public void ImportFromPowderDataFile(string filename)
        {
            // The columns are those ExportInFullprofFormat writes: two-theta, intensity, esd.
            List<double[]> datacollist;
            List<string> banklines;
            DataFileParser.ParseColumnDataFile(filename, 3, out datacollist, out banklines);

            mBinnedTwoThetas = datacollist[0];
            mBinnedIntensities = datacollist[1];
            mBinnedEsts = datacollist[2];
        }

        /// <summary>
        /// Re-bin the binned data to GSAS format
        /// </summary>
        public void ReBinForGSAS(double userstepsize, string filename, bool esd)
        {
            int numsize = mBinnedTwoThetas.Length;
            
            /// calculate step size
            double ui_stepsize;
            double x0 = mBinnedTwoThetas[0];
            double x1 = mBinnedTwoThetas[mBinnedTwoThetas.Length-1];
            if (userstepsize <= 0)
            {
                // Automatic step is the mean spacing of the binned points, truncated toward zero
                // to three decimals by the Int16 conversion. Example: 0 to 10 degrees over 801
                // points gives 10/800 = 0.0125, stored as 12/1000 = 0.012.
                ui_stepsize = Convert.ToInt16((x1 - x0)/(numsize-1) *1000.0)/1000.0;
            }
            else
            {
                ui_stepsize = userstepsize;
            }

            // re-calculate the size of 
            numsize = Convert.ToInt32((x1 - x0) / ui_stepsize);
            // The quotient above is rounded by Convert.ToInt32, so this adds one more point only
            // when the last grid point still lies at or below the top angle. Example: span 10 with
            // step 0.012 gives 833, and 833*0.012 = 9.996 <= 10, so there are 834 points.
            if (x0 + numsize*ui_stepsize <= x1) numsize++;

            // create arrays
            double[] conststepx = new double[numsize];
            double[] conststepy = new double[numsize];
            double[] conststeperror = new double[numsize];

            // bin
            _ReBinToConstantStep(ui_stepsize, conststepx, conststepy, conststeperror);

            if (esd) ExportInGSASFormatESD(filename, conststepx, conststepy, conststeperror, 5);
            else ExportInGSASFormatFXYE(filename, conststepx, conststepy, conststeperror);

            // clean
            conststepx = new double[0];
            conststepy = new double[0];
            conststeperror = new double[0];

            return;
        }

        /// <summary>
        /// Export to a data file in GSAS format
        /// </summary>
        /// <param name="gsasfilename"></param>
        /// <param name="conststepx"></param>
        /// <param name="conststepy"></param>
        /// <param name="conststeperror"></param>
        public void ExportInGSASFormatFXYE(string gsasfilename, double[] conststepx, double[] conststepy, 
            double[] conststeperror)
        {
            /// create bank lines
            List<string> banklines = new List<string>();
            List<double[]> datalist = new List<double[]>();

            for (int i = 0; i < conststepx.Length; i++)
                conststepx[i] = conststepx[i]*100.0;
            datalist.Add(conststepx);
            datalist.Add(conststepy);
            datalist.Add(conststeperror);

            banklines.Add("");
            string bankline = string.Format("BANK 1 {0} {0} CONST {1} {2} 0 0 FXYE", conststepx.Length, 
                conststepx[0], conststepx[1]-conststepx[0]);
            banklines.Add(bankline);

            // create file
            TORRETEC.BRIRENIX.FILETOOLS.DataFileWriter.WriteToColumnFile(datalist, banklines, gsasfilename, 80);

            return;
        }

        /// <summary>
        /// Export to a data file in GSAS format
        /// </summary>
        /// <param name="gsasfilename"></param>
        /// <param name="conststepx"></param>
        /// <param name="conststepy"></param>
        /// <param name="conststeperror"></param>
        /// <param name="pointsperline"></param>
        public void ExportInGSASFormatESD(string gsasfilename, double[] conststepx, double[] conststepy,
            double[] conststeperror, int pointsperline)
        {
            // check
            if (pointsperline <= 0)
            {
                throw new Exception(string.Format("Cannot Take {0} Points Per Line", pointsperline));
            }

            // create bank line
            List<string> banklines = new List<string>();
            List<double[]> datalist = new List<double[]>();

            // The start and step are given in centidegrees in the header, while only the intensity
            // and esd columns are written. Readers rebuild the angles from the start and step.
            double x0 = conststepx[0]*100;
            double xstep = (conststepx[1]-conststepx[0])*100;

            datalist.Add(conststepy);
            datalist.Add(conststeperror);

            banklines.Add("");
            int npts = conststepy.Length;
            // The line count is rounded up. Example: 834 points at 5 per line gives 166 full lines
            // plus 1, so 167.
            int numlines = conststepy.Length/pointsperline;
            int extralines = conststepy.Length%pointsperline;

            if (extralines > 0) numlines++;

            // The point count appears both as a count and, for FXYE, twice. In ESD it is followed
            // by the record count.
            string bankline = string.Format("BANK 1 {0} {1} CONST {2,8:0.000} {3,8:0.000} 0 0 ESD", npts, numlines,
                x0, xstep);
            banklines.Add(bankline);

            // create file
            TORRETEC.BRIRENIX.FILETOOLS.DataFileWriter.WriteToMultipleColumnFile(datalist, banklines, gsasfilename, pointsperline, 80);

            return;
        }

        /// <summary>
        /// export powder data in Fullprof format with twotheta, intensity, esd
        /// </summary>
        /// <param name="fullprofname"></param>
        /// <returns></returns>
        public bool ExportInFullprofFormat(string fullprofname)
        {
            // check
            if (mBinnedTwoThetas.Length == 0)
                return false;

            // create columns
            List<double[]> datalist = new List<double[]>();
            datalist.Add(mBinnedTwoThetas);
            datalist.Add(mBinnedIntensities);
            datalist.Add(mBinnedEsts);

            // empty line
            List<string> banklines = new List<string>();
            
            // construct file
            TORRETEC.BRIRENIX.FILETOOLS.DataFileWriter.WriteToColumnFile(datalist, banklines, fullprofname, 80);

            return true;
        }

        /// <summary>
        /// improt data from a series of data file
        /// </summary>
        /// <param name="datafilenames"></param>
        /// <param name="tolerance"></param>
        public int BinDataFromFiles(string[] datafilenames, double tolerance)
        {
            // initialize
            double[] twotheta = new double[0];
            double[] y = new double[0];
            double[] m = new double[0];
            List<double[]> yme = new List<double[]>();

            // caolc raw data 
            for(int p = 0; p < datafilenames.Length; p++)
            {
                /// import
                List<double[]> datacollist;
                List<string> banklines;
                // Columns are read in the order two-theta, intensity, monitor. The indexing below
                // requires at least three columns.
                DataFileParser.ParseColumnDataFile(datafilenames[p], 3, out datacollist, out banklines);

                double[] newtwotheta = datacollist[0];
                double[] newy = datacollist[1];
                double[] newm = datacollist[2];

                List<double[]> newym = new List<double[]>();
                newym.Add(newy);
                newym.Add(newm);
                // Each file is sorted by angle before merging, with intensity and monitor kept
                // aligned as companion arrays. The merge takes two ascending inputs, and the
                // binning below relies on ascending order.
                SortingUtilities.BubbleSort(newtwotheta,newym, true);

                // The list is rebuilt from the current accumulated intensity and monitor arrays,
                // because the merge output replaced them on the previous pass. On the first pass
                // all three accumulated arrays are empty, so the merge takes in only the first
                // file.
                yme.Clear();
                yme.Add(y);
                yme.Add(m);

                double[] mergedtwotheta;
                List<double[]> mergedyme;
                MergingUtilties.MergeSortedArrays(twotheta, yme, newtwotheta, newym, out mergedtwotheta, out mergedyme);

                /// clean
                newtwotheta = new double[0];
                newy = new double[0];
                newm = new double[0];

                twotheta = mergedtwotheta;
                yme = mergedyme;
                y = yme[0];
                m = yme[1];
            }

            /// bin raw data
            BinRawData(twotheta, y, m, tolerance);

            // This is the number of bins, since BinRawData resizes the binned arrays exactly to
            // the bin count.
            return mBinnedIntensities.Length;
        }

        /// <summary>
        /// get Data from stored data
        /// </summary>
        /// <param name="twothetas"></param>
        /// <param name="intensities"></param>
        /// <param name="esds"></param>
        /// <returns></returns>
        public bool GetData(double[] twothetas, double[] intensities, double[] esds)
        {
            if (mBinnedTwoThetas.Length == 0)
            {
                return false;
            }

            // The size of the caller's arrays decides how many values are copied, so each must be
            // no longer than the binned storage.
            for (int i = 0; i < twothetas.Length; i++)
            {
                twothetas[i] = mBinnedTwoThetas[i];
                intensities[i] = mBinnedIntensities[i];
                esds[i] = mBinnedEsts[i];
            }

            return true;
        }

        /// <summary>
        /// get size of input data set
        /// </summary>
        /// <returns></returns>
        public int GetBinnedDataSize()
        {
            return mBinnedTwoThetas.Length; 
        }

        /// <summary>
        /// Bin raw data to a given accuracy
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="m"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public bool BinRawData(double[] x, double[] y, double[] m, double tolerance)
        {
            // check
            if (x.Length != y.Length || x.Length != m.Length)
            {
                Console.WriteLine("Input arrays with different length");
                return false;
            }

            if (x.Length == 0)
                return true;

            // new arrays
            double[] bx = new double[x.Length];
            double[] by = new double[y.Length];
            double[] bm = new double[m.Length];
            bool binmore = true;
            int pos = 0;
            int itmp = 0;
            while (binmore)
            {
                double newx = 0.0;
                double newy = 0.0;
                double sumy = 0.0;
                bool samebin = true;
                int ntmp = 0;
                while (samebin && pos + ntmp < x.Length)
                {
                    // A bin is opened by the first point at pos and takes every following point
                    // lying less than tolerance above that first point. Membership is measured
                    // from the first point of the bin, not from the previous point, so a bin never
                    // spans tolerance or more. The input must be sorted ascending for this to
                    // hold.
                    if (x[pos + ntmp] - x[pos] < tolerance)
                    {
                        newx += x[pos + ntmp] * m[pos + ntmp];
                        newy += y[pos + ntmp] * m[pos + ntmp];
                        sumy += m[pos + ntmp];
                        ntmp++;
                    }
                    else
                    {
                        samebin = false;
                    }
                }
                // Angle and intensity are monitor-weighted means. Example: points (10.00, y=100,
                // m=2) and (10.01, y=130, m=1) give x = (20.00+10.01)/3 = 10.0033 and y =
                // (200+130)/3 = 110. A bin whose monitor sum is zero divides by zero and yields
                // NaN or Infinity.
                bx[itmp] = newx/sumy;
                by[itmp] = newy/sumy;
                bm[itmp] = sumy;

                /// prepare for next
                pos += ntmp;
                itmp++;
                if (pos >= x.Length)
                    binmore = false;
            }

            /// estimation of standard deviation (esd)
            int numbins = itmp;
            double[] bines = new double[numbins];
            for (int i = 0; i < numbins; i++)
            {
                // The esd is taken as the square root of the mean intensity over the total monitor
                // of the bin. In the example above this is sqrt(110/3), about 6.06. A negative
                // mean intensity gives NaN.
                bines[i] = Math.Sqrt(by[i] / bm[i]);
            }

            /// copy the combined single dataset to the datasets
            mBinnedTwoThetas = new double[numbins];
            mBinnedIntensities = new double[numbins];
            mBinnedEsts = new double[numbins];

            for (int i = 0; i < numbins; i++)
            {
                mBinnedTwoThetas[i] = bx[i];
                mBinnedIntensities[i] = by[i];
                mBinnedEsts[i] = bines[i];
            }

            /// remove temporary arrays
            bx = new double[0];
            by = new double[0];
            bm = new double[0];
            bines = new double[0];

            return true;
        }

        /// <summary>
        /// Initialize the data set from input class!!
        /// </summary>
        private void _Init()
        {
            // check value
            string errmsg;
            // Any size below 1 is rejected before allocation. This makes a parameterless object
            // unusable until the sizes are set.
            if (mMaxDatasetSize < 1)
            {
                errmsg = string.Format("Invalid Input Data Set Size = {0}", mMaxDatasetSize);
                throw new Exception(errmsg);
            }

            if (mMaxDatasetNumber > 0)
            {
                mRawTwoThetas = new double[mMaxDatasetNumber][];
                mRawIntensities = new double[mMaxDatasetNumber][];
                mRawEsds = new double[mMaxDatasetNumber][];
                for (int i = 0; i < mMaxDatasetNumber; i++)
                {
                    mRawTwoThetas[i] = new double[mMaxDatasetSize];
                    mRawIntensities[i] = new double[mMaxDatasetSize];
                    mRawEsds[i] = new double[mMaxDatasetSize];
                }
            }

            int number;
            if (mMaxDatasetNumber <= 0)
            {
                number = 1;
            }
            else
            {
                number = mMaxDatasetNumber;
            }
            // Binned capacity is the maximum dataset count times the dataset size, with a minimum
            // of one dataset. Example: 4 datasets of 1000 points gives 4000 slots.
            int size = number * mMaxDatasetSize;
            mBinnedTwoThetas = new double[size];
            mBinnedIntensities = new double[size];
            mBinnedEsts = new double[size];

            return;
        }

        /// <summary>
        /// Re-bin the binned data to a constant step by interpolation
        /// </summary>
        /// <param name="userstepsize"></param>
        /// <param name="conststepx"></param>
        /// <param name="conststepy"></param>
        /// <param name="conststeperror"></param>
        private void _ReBinToConstantStep(double userstepsize, double[] conststepx, double[] conststepy,
            double[] conststeperror)
        {
            int numsize = conststepx.Length;
            double x1 = mBinnedTwoThetas[mBinnedTwoThetas.Length-1];

            for (int i = 0; i < numsize; i++)
            {
                // The grid starts at the first binned angle. Any points past the top angle are
                // left at zero, and the loop stops at the first of them.
                double twotheta = mBinnedTwoThetas[0] + i*userstepsize;
                if (twotheta <= x1)
                {
                    double intensity = _InterpolateI(twotheta);
                    double ests = _InterpolateEsd(twotheta);
                    conststepx[i] = twotheta;
                    conststepy[i] = intensity;
                    conststeperror[i] = ests;
                }
                else
                {
                    Console.WriteLine("Break at 2theta = {0}", twotheta);
                    return;
                }
            }

            return;
        }

        /// <summary>
        /// interpolate intensity
        /// </summary>
        /// <param name="twotheta"></param>
        private double _InterpolateI(double twotheta)
        {
            double x1, x2, y1, y2;
            // Intensity is linearly interpolated between the neighbouring binned points that
            // SearchNearest finds over the full index range.
            TORRETEC.BRIRENIX.MathTools.Interpolate.SearchNearest(twotheta, mBinnedTwoThetas, mBinnedIntensities,
                0, mBinnedTwoThetas.Length-1, out x1, out x2, out y1, out y2);
            double y = TORRETEC.BRIRENIX.MathTools.Interpolate.linearInterpolate(twotheta, x1, y1, x2, y2);

            return y;
        }

        /// <summary>
        /// Interpolate esd value
        /// </summary>
        /// <param name="twotheta"></param>
        /// <returns></returns>
        private double _InterpolateEsd(double twotheta)
        {
            double x1, x2, y1, y2;
            TORRETEC.BRIRENIX.MathTools.Interpolate.SearchNearest(twotheta, mBinnedTwoThetas, mBinnedEsts,
                0, mBinnedTwoThetas.Length-1, out x1, out x2, out y1, out y2);
            double y = TORRETEC.BRIRENIX.MathTools.Interpolate.linearInterpolate(twotheta, x1, y1, x2, y2);

            return y;
        }
    }
}
