using System;
using System.Linq;

using LANRIRIA.POWDER;

namespace Example
{
    /// <summary>
    /// Reduces raw powder files: bins them within a tolerance, then writes a Fullprof file and a
    /// GSAS file (ESD layout, automatic step) named from a stem.
    /// Usage: example tolerance outputstem rawfile [rawfile ...]
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("Usage: example tolerance outputstem rawfile [rawfile ...]");
                return 1;
            }

            double tolerance = Convert.ToDouble(args[0]);
            string fullprofname = args[1] + ".dat";
            string gsasname = args[1] + ".gsa";

            PowderDataReduction reduction = new PowderDataReduction();
            int numbins = reduction.BinDataFromFiles(args.Skip(2).ToArray(), tolerance);
            Console.WriteLine("Bins: {0}", numbins);

            reduction.ExportInFullprofFormat(fullprofname);
            reduction.ReBinForGSAS(0, gsasname, true);
            Console.WriteLine("Wrote {0} and {1}", fullprofname, gsasname);

            return 0;
        }
    }
}
