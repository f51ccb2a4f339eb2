/*
 * Watches a file for changes, reads whitespace-separated numeric text files into per-column
 * arrays, and writes such columns back as fixed-width text. The parser returns a list of columns
 * (each a double array) plus the '#' comment lines, the same shape both writers take, so a file
 * can be read, changed and written back. Modification tracking keeps state between calls, so
 * IsFileModified answers relative to the last change it found.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace TORRETEC.BRIRENIX.FILETOOLS
{
    public class NotUsedFileInformation
    {
        private FileInfo mInfo;
        private DateTime mLastWriteTime;
        /// <summary>
        /// Starts at construction time, so a file last written before the object was made reads as
        /// unmodified on the first check.
        /// </summary>
        private DateTime mLastCheckIntime;

        public NotUsedFileInformation(string filename)
        {
            mLastCheckIntime = DateTime.Now;
            mInfo = new FileInfo(filename);
        }

        public bool Exist()
        {
            // FileInfo caches Exists, so this reflects construction or the latest Refresh inside
            // IsFileModified.
            return mInfo.Exists;
        }

        public bool IsFileModified()
        {
            mInfo.Refresh();
        
            mLastWriteTime = mInfo.LastWriteTime;

            bool modified;
            // Equal times count as modified. Example: created 10:00, file written 10:05, checked
            // 10:06 gives true and moves the check time to 10:06; a second check with no new write
            // gives false.
            if (mLastCheckIntime.CompareTo(mLastWriteTime)>0)
            {
                modified= false;
            }else
            {
                modified = true;
                mLastCheckIntime = DateTime.Now;
            }

            Console.WriteLine("Last Modifed At {0}.    Last Checked At {1}  Is-Modifed = {2}",mLastWriteTime,mLastCheckIntime,modified);

            return modified;
        }

    }

    public class DataFileParser
    {


        public static void ParseColumnDataFile(string filename, int numcol, out List<double[]> outputarray, out List<string> comments)
        {
            string line;
            string processedline;
            List<double[]> rows = new List<double[]>();
            outputarray = new List<double[]>();
            comments = new List<string>();

            using StreamReader sr = new StreamReader(filename);

            int n = 0;

            //Retrieve All Rows
            while ((line = sr.ReadLine()) != null)
            {
                processedline = line.Trim();
                if (processedline != "")
                {
                    if (processedline[0] != '#')
                    {
                        string[] vals;
                        vals = processedline.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                        if (vals.Length >= numcol)
                        {

                            double[] values = new double[numcol];
                            for (int i = 0; i < numcol; i++)
                            {
                                values[i] = Convert.ToDouble(vals[i]);
                            }

                            rows.Add(values);
                        }
                        else
                        {
                            // n is the zero-based index of the line in the file, counting blank
                            // and comment lines.
                            throw new Exception(string.Format("Format Error (Few Data Element On Line {0}: {1}", n, line));
                        }


                    }
                    else
                    {
                        comments.Add(processedline);
                    }
                }

                n = n + 1;
            }


            // n is reused here as the number of data rows.
            n = rows.Count;

            for (int i = 0; i < numcol; i++)
            {
                double[] ds = new double[n];
                outputarray.Add(ds);
            }


            for (int i = 0; i < numcol; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    // Transposes rows into columns, e.g. rows [1,2] and [3,4] become columns [1,3]
                    // and [2,4].
                    outputarray[i][j] = rows[j][i];
                }
            }

            rows.Clear();
            GC.Collect();
        }


        

    }

    public class DataFileWriter
    {

        public static void WriteToColumnFile(List<double[]> dataarrays, List<string> comments, string filename, int charperline)
        {

            string outputstring = "";

            //Write Comment
            for (int i = 0; i < comments.Count; i++)
            {
                // Pads each line to at least 80 characters; longer lines are not cut.
                outputstring = outputstring + string.Format("{0, -80}\n", comments[i]);
            }

            // The row count comes from the first column, so every other array must be at least
            // that long.
            for (int i = 0; i < dataarrays[0].Length; i++)
            {
                string line = "";
                for (int j = 0; j < dataarrays.Count; j++)

                {
                    // Three decimals plus a literal space, left-aligned in a 10-character field;
                    // 1.5 becomes "1.500" followed by spaces.
                    line = line + string.Format("{0,-10:0.000 }", dataarrays[j][i]);

                }

                outputstring = outputstring + string.Format("{0, -80}\n", line);
            }


            

            // Replaces any existing file at this path.
            StreamWriter sw = new StreamWriter(filename);
            sw.Write(outputstring);
            sw.Close();

        }



        public static void WriteToMultipleColumnFile(List<double[]> dataarrays, List<string> comments, string filename, int numsetperline, int fixlinecharacters)
        {
            string outputstring = "";
            //Write Comment
            for (int i = 0; i < comments.Count; i++)
            {
                outputstring = outputstring + string.Format("{0,-80}\n", comments[i]);
            }


            // Counts rows packed into the current line. With two arrays and numsetperline 3, each
            // line holds six values of 8 characters, 48 in all, padded to 80; a shorter leftover
            // line is written after the loop without a newline.
            int setcount = 0;
            string line = "";

            for (int i = 0; i < dataarrays[0].Length; i++)
            {


                for (int j = 0; j < dataarrays.Count; j++)
                {
                    // Right-aligned, two decimals, width 8.
                    line = line + string.Format("{0,8:0.00}", dataarrays[j][i]);
                }

                setcount = setcount + 1;

                if (setcount == numsetperline)
                {

                    // The final line of the file gets no trailing newline.
                    if (i != (dataarrays[0].Length - 1))
                        outputstring = outputstring + string.Format("{0,-80}\n", line);
                    else
                        outputstring = outputstring + string.Format("{0,-80}", line);

                    //Restore Status.
                    line = "";
                    setcount = 0;
                }
                //else if last line, newline is not needed.

            }
            //Inspect Last Line
            if (setcount > 0)
                outputstring = outputstring + string.Format("{0,-80}", line);



            StreamWriter sw = new StreamWriter(filename);
            sw.Write(outputstring);
            sw.Close();



        }

    }
}
