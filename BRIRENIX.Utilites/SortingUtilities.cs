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
            bool swapped = false;
            int nelements = marray.Length;

            do
            {
                swapped = false;
                // After each pass the last remaining value in sort order sits at the end, so the scan
                // range shrinks by one.
                for (int n = 0; n < nelements - 1; n++)
                {
                    // Strict comparison leaves equal keys in their original order, so the sort is
                    // stable.
                    if (ascending ? marray[n] > marray[n + 1] : marray[n] < marray[n + 1])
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
            _QuickSort(marray, sarrays, ascending, 0, marray.Length - 1);
        }

        /// <summary>
        /// Quick sort of the index range from low to high, both included
        /// </summary>
        /// <param name="marray"></param>
        /// <param name="sarrays"></param>
        /// <param name="ascending"></param>
        /// <param name="low"></param>
        /// <param name="high"></param>
        private static void _QuickSort(double[] marray, List<double[]> sarrays, bool ascending, int low, int high)
        {
            if (low >= high)
                return;

            // The last element is the pivot; every element that sorts before it is moved to the
            // front of the range, then the pivot is put right after them.
            double pivot = marray[high];
            int store = low;
            for (int n = low; n < high; n++)
            {
                if (ascending ? marray[n] < pivot : marray[n] > pivot)
                {
                    Swap(marray, sarrays, n, store);
                    store++;
                }
            }
            Swap(marray, sarrays, store, high);

            _QuickSort(marray, sarrays, ascending, low, store - 1);
            _QuickSort(marray, sarrays, ascending, store + 1, high);
        }

    }

}
