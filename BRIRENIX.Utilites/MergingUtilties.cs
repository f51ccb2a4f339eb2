using System.Collections.Generic;

namespace BRIRENIX.Utilites
{
    /// <summary>
    /// Class to be a wrapper for some static methods to help merging sorted arrays for data processing
    /// </summary>
    public class MergingUtilties
    {
        /// <summary>
        /// Method to merge data from 2 sorted array
        /// </summary>
        /// <param name="m1"></param>
        /// <param name="s1"></param>
        /// <param name="m2"></param>
        /// <param name="s2"></param>
        /// <param name="fmarray"></param>
        /// <param name="fsarrays"></param>
        public static void MergeSortedArrays(double[] m1, List<double[]> s1,
                                             double[] m2, List<double[]> s2,
                                             out double[] fmarray, out List<double[]> fsarrays)
        {
            fsarrays = new List<double[]>();

            // Satellite lists must hold the same number of arrays, each as long as its master
            // array; the output satellites are sized from s2's count.
            fmarray = new double[m1.Length+m2.Length];
            for (int i=0; i<s2.Count; i++){
                double[] array = new double[s1[i].Length + s2[i].Length];
                fsarrays.Add(array);
            }
            int i1 = 0;
            int i2 = 0;
            int target = 0;
            while (i1 < m1.Length && i2 < m2.Length){
                // On equal keys the m2 element goes first, so ties are not taken from m1 first.
                if (m1[i1] < m2[i2]){
                    PutValue(fmarray, fsarrays, m1, s1, i1, target);
                    i1++;
                }
                else{
                    PutValue(fmarray, fsarrays, m2, s2, i2, target);
                    i2++;
                }
                target++;
            }
            // At most one input still has elements once the main loop ends, so only one tail is
            // copied.
            if (i1 < m1.Length){
                // if there is some data for m1 that is not put in array
                for (int i=i1; i<m1.Length; i++){
                    // Example: m1 = {1,4}, m2 = {2,3} gives fmarray = {1,2,3,4}, with satellites
                    // reordered alike.
                    PutValue(fmarray, fsarrays, m1, s1, i, target);
                    target++;
                }
            }
            else if (i2 < m2.Length){
                // if there is some data for m2 that is not put in array
                for (int i=i2; i<m2.Length; i++){
                    PutValue(fmarray, fsarrays, m2, s2, i, target);
                    target++;
                }
            }
        }

        /// <summary>
        /// Function to put value 
        /// </summary>
        /// <param name="fmarray">target master array</param>
        /// <param name="fsarrays">target list of satellite array</param>
        /// <param name="sm">source master array</param>
        /// <param name="ssarrays">source list of satellite array</param>
        /// <param name="sp">Soruce position</param>
        /// <param name="tp">Target position</param>
        public static void PutValue(double[] fmarray, List<double[]> fsarrays, 
                                    double[] sm, List<double[]> ssarrays,
                                    int sp, int tp)
        {
            // The key and every satellite value move together, keeping each row aligned at
            // position tp.
            fmarray[tp] = sm[sp];
            for (int i = 0; i < fsarrays.Count; i++)
                (fsarrays[i])[tp] = (ssarrays[i])[sp];
        }
    }
}
