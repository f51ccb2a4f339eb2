using System;
using System.Collections.Generic;

namespace BRIRENIX.Utilites
{
    /// <summary>
    /// Keeps the lines read from a file in a list that derived classes can reach; the list starts
    /// empty.
    /// </summary>
    public class FileParser
    {
        protected List<string> mLines;

        public FileParser()
        {
            mLines = new List<string>();
        }

        protected bool _ImportFile(string filename, out string errormessage)
        {
            throw new Exception("Implementation is not finished");
        }


    }
}
