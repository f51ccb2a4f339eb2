using System.Collections.Generic;

namespace BRIRENIX.Utilites
{
    /// <summary>
    /// Utility class for different kinds of sorting algorithm
    /// </summary>
    public class SortingUtilities
    {
        /// <summary>
        /// Bubble sort algorithm
        /// </summary>
        /// <param name="marray"></param>
        /// <param name="sarrays"></param>
        /// <param name="ascending"></param>
        public static void BubbleSort(double[] marray, List<double[]> sarrays, bool ascending)
        {
            // The ascending flag is ignored; the order produced is always ascending.
            bool swapped = false;
            int nelements = (int)marray.Length;

            do
            {
                swapped = false;
                // After each pass the largest remaining value sits at the end, so the scan range
                // shrinks by one.
                for (int n = 0; n < nelements - 1; n++)
                {
                    // Strict comparison leaves equal keys in their original order, so the sort is
                    // stable.
                    if (marray[n] > marray[n + 1])
                    {
                        Swap(marray, sarrays, n, n + 1);
                        swapped = true;
                    }
                }
                nelements--;

            } while (swapped);
        }

        /// <summary>
        /// Swap values between 
        /// </summary>
        /// <param name="marray"></param>
        /// <param name="sarrays"></param>
        /// <param name="a"></param>
        /// <param name="b"></param>
        private static void Swap(double[] marray, List<double[]> sarrays, int a, int b)
        {
            double tempval = marray[a];
            marray[a] = marray[b];
            marray[b] = tempval;
            // Every satellite array is swapped at the same indices so rows stay paired with their
            // keys.
            for (int i = 0; i < sarrays.Count; i++)
            {
                tempval = sarrays[i][a];
                sarrays[i][a] = sarrays[i][b];
                sarrays[i][b] = tempval;
            }
        }

        /// <summary>
        /// Implementation of quick sort algorithm
        /// </summary>
        /// <param name="marray"></param>
        /// <param name="sarrays"></param>
        /// <param name="ascending"></param>
        public static void QuickSort(double[] marray, List<double[]> sarrays, bool ascending)
        {

        }

    }

}
