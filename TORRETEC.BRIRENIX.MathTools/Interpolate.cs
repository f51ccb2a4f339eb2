/*
 * Performs piecewise-linear lookup on tabulated data. SearchNearest binary-searches an ascending
 * xs array for the two points that bracket x, and returns them with their matching ys values.
 * linearInterpolate then evaluates the straight line between such a pair.
 */
using System;

namespace TORRETEC.BRIRENIX.MathTools
{
	public class Interpolate
	{
		public Interpolate()
		{
		}


		
		/// <summary>
		/// A high of -1 means search up to the last index.
		/// </summary>
		public static void SearchNearest(double x, double[] xs, double[] ys, int low, int
			high, out double x1, out double x2, out double y1, out double y2)
		{
			bool found = false;
			y2 = y1=x2=x1 = -0.000000000000000000999;

			if (high == -1)
				high = xs.Length-1;

			// When x is outside the table, both points clamp to the nearest end and form a
			// zero-width pair.
			if (x < xs[low])
			{
				x1 = xs[low];
				y1 = ys[low];
				x2 = x1;
				y2 = y1;
			}
			else if (x > xs[high])
			{
				x1 = xs[high];
				y1 = ys[high];
				x2 = x1;
				y2 = y1;
			}
			else
			{
				while (low < high && !found)  
				{		
					if(high-low == 1)
					{
						if (xs[high] >= x && x >=xs[low])
						{
							x1 = xs[low];
							x2 = xs[high];
							y1 = ys[low];
							y2 = ys[high];
							found = true;

						}
						else 
						{
							throw(new Exception(String.Format(
								"Impossible in search neareset: x1 = {0}   x2 = {1}",low, high)));
						
						}
					}
					else
					{
						// Each step halves low..high while keeping xs[low] <= x <= xs[high].
						int mid = (low+high)/2;
						double center = xs[mid];
			
						if(center < x)      
							low=mid;
						else if(center > x)  
							high=mid;      
						else 
						{
							// On an exact hit, the point before mid is paired with it. For
							// xs={0,1,2} and x=1, mid=1, which gives the pair (0,1).
							if(mid > 0)
							{
				
								x1 = xs[mid-1];
								x2 = xs[mid];
								y1 = ys[mid-1];
								y2 = ys[mid];
								found = true;
				
							}
							else
							{
					
								x1 = xs[mid];
								x2 = xs[mid+1];
								y1 = ys[mid];
								y2 = ys[mid+1];
								found = true;
				
							}
						}
					}
				}
			
			}
		}
	

		public static double linearInterpolate(double x, double x1, double y1, double x2, double y2)
		{
			double y;

			// x must lie within [x1,x2], so a clamped pair throws here whenever x is not equal to
			// that end value.
			if (x < x1)
			{
				throw(new Exception("Input error"));
			}
			else if (x > x2)
			{
				throw(new Exception("Input error"));
			}
			else if (x1 == x2)
			{
				y = y1;
			}
			else
			{
				// With x=1.5 between (1,10) and (2,20), this gives 10+0.5*10/1=15.
				y = y1 + (x-x1)*(y2-y1)/(x2-x1);
			}
			return(y);
		}

	}
}
