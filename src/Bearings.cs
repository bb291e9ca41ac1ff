using System;

namespace ClassLib
{
    public class Bearings
    {
        /// <summary>
        /// Normalize an angle into [0, 2π]. Assumes angle passed is in radians.
        /// </summary>
        /// <returns>
        /// NaN if angle is NaN, infinity if angle is infinity otherwise a number within 0 and 2π
        /// </returns>
        public static double Clip360(double angle)
        {
            // Without this guard the loops below would never end on infinity.
            if (double.IsNaN(angle) || double.IsInfinity(angle))
                return angle;
            // Whole turns are taken off by the remainder first, so the loops below run at most
            // once even for very large angles; exactly 2π is kept as it is, not turned into 0.
            if (Math.Abs(angle) > 2 * Math.PI)
                angle %= 2 * Math.PI;
            while (angle < 0)
                angle += 2 * Math.PI;
            while (angle > 2 * Math.PI)
                angle -= 2 * Math.PI;
            return angle;
        }

        /// <summary>
        /// Clip a strike into the range 0..π by removing multiples of π. Assumes strike is in radians.
        /// </summary>
        public static double ClipStrike(double strike)
        {
            // Of the angle, the angle plus π and the angle minus π, the smallest in [0, 2π] is
            // taken. For example, 4 rad becomes 4 - π ≈ 0.858.
            double clippedStrike = Clip360(strike);

            double strike1 = Clip360(clippedStrike + Math.PI);
            double strike2 = Clip360(clippedStrike - Math.PI);
            if (strike2 < clippedStrike)
                clippedStrike = strike2;
            if (strike1 < clippedStrike)
                clippedStrike = strike1;
            return clippedStrike;
        }
    }
}
