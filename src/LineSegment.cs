namespace ClassLib
{
    /// <summary>
    /// The segment from P1 to P2; a parameter t names the point P1 + t (P2 - P1) on its line.
    /// </summary>
    public class LineSegment
    {
        private double x1, y1, x2, y2;

        public LineSegment(double x1, double y1, double x2, double y2)
        {
            this.x1 = x1;
            this.y1 = y1;
            this.x2 = x2;
            this.y2 = y2;
        }

        /// <summary>
        /// The parameter of the foot of the perpendicular from (x, y), not clamped to 0..1.
        /// </summary>
        public double GetParmAtMinDist(double x, double y)
        {
            double dx = x2 - x1;
            double dy = y2 - y1;
            return ((x - x1) * dx + (y - y1) * dy) / (dx * dx + dy * dy);
        }

        public void GetPointFromParm(out double x, out double y, double parm)
        {
            x = x1 + parm * (x2 - x1);
            y = y1 + parm * (y2 - y1);
        }

        /// <summary>
        /// The parameter along this line where it meets the other's line; NaN when they are
        /// parallel.
        /// </summary>
        public double GetParmAtIntersection(LineSegment other)
        {
            double dx = x2 - x1;
            double dy = y2 - y1;
            double otherDx = other.x2 - other.x1;
            double otherDy = other.y2 - other.y1;
            double cross = dx * otherDy - dy * otherDx;
            if (cross == 0)
                return double.NaN;
            return ((other.x1 - x1) * otherDy - (other.y1 - y1) * otherDx) / cross;
        }
    }
}
