/*
 * Checks table interpolation over four points, x 1 3 5 7 with y 10 20 40 80: SearchNearest picks
 * the pair of table points around x and linearInterpolate evaluates the line between them.
 */
using System;

using TORRETEC.BRIRENIX.MathTools;
using Xunit;

namespace Tests
{
    public class MathToolsTests
    {
        private static readonly double[] xs = { 1, 3, 5, 7 };
        private static readonly double[] ys = { 10, 20, 40, 80 };

        /// <summary>
        /// x = 4 lies between 3 and 5, giving 20 + (40 - 20) × (4 - 3) / (5 - 3) = 30; x = 3 sits
        /// on a point and is expected to pair it with the point below, 1 and 3, giving 20.
        /// </summary>
        [Theory]
        [InlineData(4, 3, 5, 30)]
        [InlineData(3, 1, 3, 20)]
        public void SearchNearestBracketsXForLinearInterpolate(double x, double expx1, double expx2, double expy)
        {
            double x1, x2, y1, y2;

            Interpolate.SearchNearest(x, xs, ys, 0, -1, out x1, out x2, out y1, out y2);

            Assert.Equal(new[] { expx1, expx2 }, new[] { x1, x2 });
            Assert.Equal(expy, Interpolate.linearInterpolate(x, x1, y1, x2, y2));
        }

        [Fact]
        public void SearchNearestClampsAtTheTableEnds()
        {
            double x1, x2, y1, y2;

            // Outside the table both ends of the pair are the nearest end point, and a pair with
            // x1 = x2 still yields its y when x equals that point.
            Interpolate.SearchNearest(0, xs, ys, 0, -1, out x1, out x2, out y1, out y2);
            Assert.Equal(new double[] { 1, 1, 10, 10 }, new[] { x1, x2, y1, y2 });

            Interpolate.SearchNearest(9, xs, ys, 0, -1, out x1, out x2, out y1, out y2);
            Assert.Equal(new double[] { 7, 7, 80, 80 }, new[] { x1, x2, y1, y2 });
            Assert.Equal(80, Interpolate.linearInterpolate(7, x1, y1, x2, y2));
        }

        [Fact]
        public void LinearInterpolateThrowsOutsideItsPair()
        {
            // Only x within [x1, x2] is accepted; 0.5 and 3.5 both fall outside 1 to 3.
            Assert.Throws<Exception>(() => Interpolate.linearInterpolate(0.5, 1, 10, 3, 20));
            Assert.Throws<Exception>(() => Interpolate.linearInterpolate(3.5, 1, 10, 3, 20));
        }
    }
}
