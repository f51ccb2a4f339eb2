/*
 * Reads a whole text file into a protected list of lines; _ImportFile reports failure by returning
 * false with the exception's message instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BRIRENIX.Utilites
{
    public class FileParser
    {
        protected List<string> mLines;

        public FileParser()
        {
            mLines = new List<string>();
        }

        protected bool _ImportFile(string filename, out string errormessage)
        {
            string[] lines;
            try
            {
                lines = File.ReadAllLines(filename);
            }
            catch (Exception e)
            {
                errormessage = e.Message;
                // On failure the list keeps its earlier lines, because it is cleared only after a
                // successful read.
                return false;
            }

            // The file's lines replace what the list held, in file order.
            mLines.Clear();
            mLines.AddRange(lines);
            errormessage = "";
            return true;
        }


    }
}
