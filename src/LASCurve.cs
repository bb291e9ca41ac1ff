/*
 * Holds one well-log curve: header text, depth limits, a null marker, parallel lists of depths and
 * sample values, and the pen, scale and fill settings used to paint it. GetCurvePath and
 * GetCurvePathAlongLine turn the samples into a GraphicsPath. They map depth to y and value to x
 * over a depth window, and treat any sample equal to NullValue as a gap. The copy helpers split
 * state in two: CopyLASData carries identity, header and samples, CopyDisplayData carries
 * appearance, and CopyData, Clone and LoadData combine them. LASCurveList wraps a CollectionBase
 * of curves and keeps its own count, refreshed after every call that changes the list.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ClassLib
{
    /// <summary>
    /// LASCurve class represents structure for holding one set of data
    /// from one curve in the Well Log Tool.
    /// </summary>
    public class LASCurve
    {
        #region Enumerations
        /// <summary>
        /// Fit takes the curve's own MinValue or MaxValue as that side's scale end; any other value
        /// makes the path builders use CurveScaleLeft or CurveScaleRight instead.
        /// </summary>
        public enum DisplayRange { Fit = 0, Clip = 1, Wrap = 2 };
        /// <summary>
        /// UseGrid leaves the choice to the track: LogarithmicDraw returns true for it only when
        /// the track is logarithmic.
        /// </summary>
        public enum DisplayMode { UseGrid = 0, Linear = 1, Logarithmic = 2 };
        public enum FillMode { None = 0, Solid = 1, Pattern = 2, Gradient = 3 };
        public enum FillDirection { Right = 1, Left = 2, ToCurve = 3 };
        #endregion

        #region Member variables and properties
        /// <summary>
        /// Identifiers are strings that start as "-1"; CopyLASData carries them across, while
        /// DeleteLASData leaves them as they are.
        /// </summary>
        private string m_curveID        = "-1";
        private string m_sampleID       = "-1";
        private string m_indexCurveID   = "-1";
        private string m_indexSampleID  = "-1";
        private string m_wellLogID      = "-1";

        public string CurveID { get { return m_curveID; } set { m_curveID = value; } }
        public string SampleID { get { return m_sampleID; } set { m_sampleID = value; } }
        public string IndexCurveID { get { return m_indexCurveID; } set { m_indexCurveID = value; } }
        public string IndexSampleID { get { return m_indexSampleID; } set { m_indexSampleID = value; } }

        /// <summary>
        /// Set to null by DeleteLASData and carried across by CopyLASData.
        /// </summary>
        private string m_originalFileName;
        public string OriginalFileName { get { return m_originalFileName; } set { m_originalFileName = value; } }

        public string WellLogID { get { return m_wellLogID; } set { m_wellLogID = value; } }
        
        #region Curve header properties
        private string m_mnemonic = "";			// mnemonic
        private string m_unit = "";				// unit / unit of measure
        private string m_description = "";		// description
        private string m_apiCode = "";			// API code
        private string m_well = "Unknown";	    // well name

        /// <summary>
        /// The setter rejects null or empty text, but the string constructor and the copy methods
        /// write m_mnemonic directly and do not pass through this check.
        /// </summary>
        public string Mnemonic
        {
            get { return m_mnemonic; }
            set
            {
                if (value == null || value.Length == 0)
                    throw new Exception("Mnemonic cannot be null or empty string");
                m_mnemonic = value;
            }
        }
        public string Unit 
        { 
            get { return m_unit; }
            set { m_unit = value; }
        }
        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }
        public string APICode
        {
            get { return m_apiCode; }
            set { m_apiCode = value; }
        }
        public string Well
        {
            get { return m_well; }
            set { m_well = value; }
        }
        #endregion

        #region Curve parameters
        private double m_start = 0;				// start - top depth of the curve
        private double m_stop = 0;				// stop  - bottommost depth of the curve
        private double m_step = 0;				// step  - log intreval
        private UnitOfMeasure.DepthUnitType m_dUnit = UnitOfMeasure.DepthUnitType.None;			// unit of measure for the start, stop and step values in the curve header
        private double m_min = 0;				// range min
        private double m_max = 0;				// range max
        /// <summary>
        /// A sample equal to this value, by exact double comparison, is treated as a gap when
        /// building paths; while it stays at 0, any zero reading also counts as a gap.
        /// </summary>
        private double m_null = 0;				// null value (for blanks in the matrix data)
        // depth measurements and corresponding values
        private ArrayList m_depths = new ArrayList();
        /// <summary>
        /// m_depths and m_values are parallel lists of boxed doubles: entry i of each describes one
        /// sample, so the path builders index Values with every index of Depths and need Values to
        /// be at least as long.
        /// </summary>
        private ArrayList m_values = new ArrayList();

        public double Start
        {
            get { return m_start; } 
            set { m_start = value; }
        }
        public double Stop
        {
            get { return m_stop; }
            set { m_stop = value; }
        }
        public double Step
        {
            get { return m_step; }
            set { m_step = value; }
        }
        public UnitOfMeasure.DepthUnitType DepthUnit
        {
            get { return m_dUnit; }
            set { m_dUnit = value; }
        }
        public double MinValue
        {
            get { return m_min; }
            set { m_min = value; }
        }
        public double MaxValue
        {
            get { return m_max; }
            set { m_max = value; }
        }
        public double NullValue
        {
            get { return m_null; }
            set { m_null = value; }
        }
        /// <summary>
        /// Setting replaces the list reference, so the curve then shares that ArrayList with the
        /// caller.
        /// </summary>
        public ArrayList Depths
        {
            get { return m_depths; }
            set { m_depths = value; }
        }
        public ArrayList Values
        {
            get { return m_values; }
            set { m_values = value; }
        }

        /// <summary>
        /// Kept separately from Depths.Count: besides its setter, only CopyLASData writes it, and
        /// DeleteLASData does not reset it.
        /// </summary>
        private int m_valueCount = 0;
        public int ValueCount
        {
            get { return m_valueCount; }
            set { m_valueCount = value; }
        }
        #endregion

        #region Curve display settings properties
        private Color m_lineColor = Color.Blue;
        public Color LineColor { get { return m_lineColor; } set { m_lineColor = value; } }

        private uint m_lineWidth = 2;          //line width (in points)
        public uint LineWidth
        {
            get { return m_lineWidth; }
            set
            {
                // The field is unsigned, so zero is the only value this check can reject.
                if (value <= 0)
                    throw new Exception("Line Width must be greater than zero.");
                m_lineWidth = value;
            }
        }

        /// <summary>
        /// Starts as DashStyle.Solid, the enum's zero value, unless a style is set or copied in.
        /// </summary>
        private DashStyle m_lineStyle;         //line style (solid, dashed, dotted)
        public DashStyle LineStyle { get { return m_lineStyle; } set { m_lineStyle = value; } }

        /// <summary>
        /// None of the copy methods carry this flag, so a Clone starts unselected.
        /// </summary>
        private bool m_selected = false;		// flag indicating whether the curve is selected
        public bool Selected { get { return m_selected; } set { m_selected = value; } }

		private double m_curveScaleLeft;                    //left scale value.  Used with display mode = Clip
        /// <summary>
        /// GetCurvePath uses these scale values whenever the matching side is not Fit;
        /// IsCurveDisplayed tests them only when the side is Clip.
        /// </summary>
        public double CurveScaleLeft { get { return m_curveScaleLeft; } set { m_curveScaleLeft = value; } }
		private double m_curveScaleRight;                   //right scale value. Used with display mode = Clip
        public double CurveScaleRight { get { return m_curveScaleRight; } set { m_curveScaleRight = value; } }
		private DisplayRange m_displayModeLeft;             //Fit, Clip or Wrap
        public DisplayRange DisplayModeLeft { get { return m_displayModeLeft; } set { m_displayModeLeft = value; } }
		private DisplayRange m_displayModeRight;            //Fit, Clip or Wrap
        public DisplayRange DisplayModeRight { get { return m_displayModeRight; } set { m_displayModeRight = value; } }

		private DisplayMode m_displayMode;                  //Linear or Logarithmic
        public DisplayMode DisplayCurveMode { get { return m_displayMode; } set { m_displayMode = value; } }

		private FillMode m_fillMode;                        //Solid, Pattern or Gradient
        public FillMode Fill { get { return m_fillMode; } set { m_fillMode = value; } }

		private HatchStyle m_fillPattern;                   //a pattern to fill the curve
        public HatchStyle FillPattern
        {
            get { return m_fillPattern; }
            set
            {
                // Rejects values that are not named members of HatchStyle, such as an integer cast
                // to the enum outside its range.
                if (!Enum.IsDefined(typeof(HatchStyle), value))
                    throw new Exception("Invalid value for the pattern");
                m_fillPattern = value;
            }
        }

        private Color m_foreColor = Color.Blue;
        public Color ForeColor { get { return m_foreColor; } set { m_foreColor = value; } }

        private Color m_backColor = Color.White;
        public Color BackColor { get { return m_backColor; } set { m_backColor = value; } }

        private Color m_solidColor = Color.Blue;
        public Color SolidColor { get { return m_solidColor; } set { m_solidColor = value; } }

        private Color m_gradStartColor = Color.White;
        public Color GradColorStart { get { return m_gradStartColor; } set { m_gradStartColor = value; } }

        private Color m_gradEndColor = Color.Blue;
        public Color GradColorEnd { get { return m_gradEndColor; } set { m_gradEndColor = value; } }
        
        private double m_gradStart;                         //gradient fill start (as percentage from 0.0 to 100.0)
        public double GradStart { get { return m_gradStart; } set { m_gradStart = value; } }

        private double m_gradEnd = 100;                       //gradient fill stop (as percentage from 0.0 to 100.0)
        public double GradEnd { get { return m_gradEnd; } set { m_gradEnd = value; } }

        private FillDirection m_fillDir = FillDirection.Left; //direction of fill
        public FillDirection FillDir { get { return m_fillDir; } set { m_fillDir = value; } }

        private bool m_startFillExists;                     //contains the start fill value
        public bool StartFillExists { get { return m_startFillExists; } set { m_startFillExists = value; } }

        private double m_startFill;                         //starting fill value between 0.0 (start of scale) and 100.0 (end of scale)
        public double StartFill { get { return m_startFill; } set { m_startFill = value; } }

        private bool m_endFillExists;                       //contains the end fill value
        public bool EndFillExists { get { return m_endFillExists; } set { m_endFillExists = value; } }

        private double m_endFill;                           //ending fill value between 0.0 (start of scale) and 100.0 (end of scale)
        public double EndFill { get { return m_endFill; } set { m_endFill = value; } }

        private string m_toCurveFill = "";                  //if FillDir is ToCurve, what curve to fill to
        public string ToCurveFill { get { return m_toCurveFill; } set { m_toCurveFill = value; } }
        #endregion
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public LASCurve() {}

        /// <summary>
        /// Constructor with specified curve mnemonic.
        /// </summary>
        /// <param name="aMnemonic">Mnemonic for this curve</param>
        public LASCurve(string aMnemonic)
        {
            // DisplayDefaults reads m_mnemonic, so it must be assigned first; a null argument
            // makes the CompareTo calls there throw a NullReferenceException.
            m_mnemonic = aMnemonic;
            DisplayDefaults();
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Create and return a pen for this curve
        /// </summary>
        /// <param name="g">graphics object for which we are creating this object</param>
        /// <returns>new pen linked to this graphics object</returns>
        public Pen CurvePen(Graphics g)
        {
            // Width is scaled from 96 DPI to the target's horizontal DPI and truncated: LineWidth
            // 2 gives 2 pixels at 96 DPI, 3 at 144 DPI, and 2 at 120 DPI because 2.5 truncates.
            // The caller owns the returned Pen and disposes it.
            Pen pen = new Pen(m_lineColor, (int)(m_lineWidth * g.DpiX / 96.0f));
            pen.DashStyle = m_lineStyle;
            return pen;
        }

        /// <summary>
        /// Create and return a pen for this curve
        /// </summary>
        /// <param name="g">graphics object for which we are creating this object</param>
        /// <param name="lineColor">line color to use</param>
        /// <returns>new pen linked to this graphics object</returns>
        public Pen CurvePen(Graphics g, Color lineColor)
        {
            // Same DPI scaling as the other overload; only the color comes from the argument, so a
            // curve can be drawn in another color without changing LineColor.
            Pen pen = new Pen(lineColor, (int)(m_lineWidth * g.DpiX / 96.0f));
            pen.DashStyle = m_lineStyle;
            return pen;
        }

        /// <summary>
        /// Copy all the data from this curve to the destination curve.
        /// </summary>
        /// <param name="aCurve">Curve to copy to</param>
        public void CopyData(LASCurve aCurve)
        {
            // Samples are appended to aCurve's lists rather than replacing them, so aCurve should
            // hold no samples beforehand, as in Clone.
            CopyLASData(aCurve);
            CopyDisplayData(aCurve);
        }

        /// <summary>
        /// Load LAS curve data
        /// </summary>
        /// <param name="aCurve">Curve to load the data from</param>
        public void LoadData(LASCurve aCurve)
        {
            // Copies aCurve's LAS data into this curve. Display settings here are left as they
            // were.
            aCurve.CopyLASData(this);
        }

        /// <summary>
        /// Unload  LAS curve data
        /// </summary>
        public void UnLoadData()
        {
            // Resets header values and empties the sample lists but keeps mnemonic, identifiers,
            // ValueCount and all display settings, so a later LoadData can refill the same curve.
            DeleteLASData();
        }

        /// <summary>
        /// Clone this curve into a new curve object
        /// </summary>
        /// <returns></returns>
        public LASCurve Clone()
        {
            // The parameterless constructor skips DisplayDefaults, so every setting comes from
            // CopyData; the new curve gets its own ArrayList instances holding the same sample
            // entries.
            LASCurve aNewCurve = new LASCurve();
            CopyData(aNewCurve);
            return aNewCurve;
        }
        #endregion

        public bool LogarithmicDraw(bool logarithmicTrack) 
        {
            // An explicit Linear mode wins over a logarithmic track, Logarithmic applies on any
            // track, and UseGrid follows the track.
            if (DisplayCurveMode == DisplayMode.Logarithmic || (logarithmicTrack == true && DisplayCurveMode == DisplayMode.UseGrid)) {
                return true;
            }
            return false;
        }
        
        #region Painting helper methods
        public bool IsCurveDisplayed(bool logarithmic) 
        {
            // A log scale needs positive ends, since Log10 of zero gives negative infinity and of
            // a negative number gives NaN.
            if (logarithmic) 
            {
                // For a side not in Clip mode the test looks at MinValue; for a Clip side it looks
                // at that side's scale value. Example: ILD defaults to Clip 0 to 100, so
                // CurveScaleLeft 0 hides it on a logarithmic track until the left scale is set
                // above zero.
                if (DisplayModeLeft != LASCurve.DisplayRange.Clip) 
                {
                    if (MinValue <= 0) 
                        return false;
                }
                else if (CurveScaleLeft <= 0)
                    return false;
                
                if (DisplayModeRight != LASCurve.DisplayRange.Clip) 
                {
                    if (MinValue <= 0) 
                        return false;
                }
                else if (CurveScaleRight <= 0)
                    return false;
            }
            return true;
        }

		/// <summary>
		/// Builds the polyline for the part of the curve inside ClipRect, widened by pixelTrashold
		/// pixels above and below. startDepthOrigin is the pixel where startDepth is drawn; width
		/// and height are the pixel extents of the value scale and of the startDepth to endDepth
		/// range. Returns an empty path when IsCurveDisplayed fails.
		/// </summary>
		public GraphicsPath GetCurvePath(Graphics g, Rectangle ClipRect, int pixelTrashold, Point startDepthOrigin, int width, int height, double startDepth, double endDepth, UnitOfMeasure.DepthUnitType depthUnit, bool logarithmic)
        {
            GraphicsPath path = new GraphicsPath();
            
            if (!IsCurveDisplayed(logarithmic))
                return path;

            // Any exception inside, for example a failed unboxing cast or Values shorter than
            // Depths, is swallowed and the path built so far is returned.
            try {
		        // Pixels per depth unit, negative when endDepth is less than startDepth. Example:
		        // height 1000 over depths 1000 to 2000 gives 1 pixel per unit.
		        double curveDepthRatio = height / (endDepth - startDepth);

                // Converts the widened clip band back to depths and clamps it to the range.
                // Continuing the example with origin Y 0, ClipRect.Y 200, ClipRect.Height 300 and
                // threshold 10: top is 1000 + 190 = 1190 and bottom is 1000 + 510 = 1510.
                double top = Math.Min(endDepth, Math.Max(startDepth, startDepth + (ClipRect.Y - startDepthOrigin.Y - pixelTrashold) / curveDepthRatio));
                double bottom = Math.Max(startDepth, Math.Min(endDepth, startDepth + (ClipRect.Y + ClipRect.Height - startDepthOrigin.Y + pixelTrashold) / curveDepthRatio));

                // An inverted window left by the clamping collapses to a single depth.
                if (startDepth <= endDepth && top > bottom)
                    bottom = top;
                else if (startDepth >= endDepth && top < bottom)
                    top = bottom;

                // Scale ends: Fit uses the data range, any other mode the configured scale value
                // for that side.
                double curveMin = 0;
                if (DisplayModeLeft == DisplayRange.Fit) 
                    curveMin = MinValue;
                else
                    curveMin = CurveScaleLeft;

                double curveMax = 0;
                if (DisplayModeRight == DisplayRange.Fit)
                    curveMax = MaxValue;
                else
                    curveMax = CurveScaleRight;

                // On a log scale both ends and every plotted value are converted with Log10 before
                // mapping to pixels.
                if (logarithmic) {
                    curveMin = Math.Log10(curveMin);
                    curveMax = Math.Log10(curveMax);
                }

		        // Pixels per value unit; left at 0 when both ends are equal, which puts every x at
		        // startDepthOrigin.X instead of dividing by zero. Example: Clip 0 to 100 over
		        // width 200 gives 2, so value 25 lands 50 pixels right of the origin; log ends 1
		        // and 1000 over width 300 give 100, so value 10 lands at 100.
		        double curveScale = 0;
                if (curveMax -  curveMin != 0) 
				    curveScale = width/(curveMax -  curveMin);

                // Finds the first non-null sample whose converted depth is inside the window and
                // whose y falls inside the widened band; if none qualifies it stays 0 and drawing
                // starts from the first sample.
                int firstDataPoint = 0;
                for (int i = 0; i < Depths.Count; i++) {
                    // Each stored depth goes through UnitOfMeasure.ConvertUnits with the curve's
                    // DepthUnit and the caller's depthUnit before it is compared or mapped.
                    double depth = UnitOfMeasure.ConvertUnits((double)Depths[i], DepthUnit, depthUnit);

                    if ((double)Values[i] != NullValue && depth <= Math.Max(top, bottom) && depth >= Math.Min(top, bottom)) {
                        int y = (int)(startDepthOrigin.Y + (depth - startDepth) * curveDepthRatio);
                        if (y > ClipRect.Top - pixelTrashold && y < ClipRect.Bottom + pixelTrashold) {
                            firstDataPoint = i;
                            break;
                        }
                    }
                }

                bool drawingLine = false;

                int x1 = 0;
                int y1 = 0;
                int x2 = 0;
                int y2 = 0;

                // At least two samples must remain from the starting point to form a segment.
                if (firstDataPoint < Depths.Count - 1) {

                    //Don't break Bitmap-like curves.  Draw them all!
                    if (firstDataPoint > 0 && (double)Values[firstDataPoint - 1] != NullValue) {
                        // Steps back one sample when the previous one is valid, so the segment
                        // entering the band from above is drawn instead of the line starting at
                        // the band's edge.
                        firstDataPoint--;
                    }
                    // Walks adjacent pairs i and i+1; drawingLine records whether the previous
                    // pair was drawn, in which case its end point is reused as this start and the
                    // line stays continuous.
                    for (int i = firstDataPoint; i < Depths.Count - 1; i++) {
                        double depth1 = UnitOfMeasure.ConvertUnits((double)Depths[i], DepthUnit, depthUnit);
                        double depth2 = UnitOfMeasure.ConvertUnits((double)Depths[i + 1], DepthUnit, depthUnit);

                        if ((double)Values[i] != NullValue && (double)Values[i + 1] != NullValue) {
                            //If this is a simple LASCurve, draw lines
                            if (drawingLine == false) {
                                // A start point is computed afresh on the first pair and after
                                // every gap.
                                double d1val = logarithmic ? Math.Log10((double)Values[i]) : (double)Values[i];
                                x1 = (int)(startDepthOrigin.X + (d1val - curveMin) * curveScale);
                                y1 = (int)(startDepthOrigin.Y + (depth1 - startDepth) * curveDepthRatio);
                            }
                            else {
                                x1 = x2;
                                y1 = y2;
                            }
                            double d2val = logarithmic ? Math.Log10((double)Values[i + 1]) : (double)Values[i + 1];
                            x2 = (int)(startDepthOrigin.X + (d2val - curveMin) * curveScale);
                            y2 = (int)(startDepthOrigin.Y + (depth2 - startDepth) * curveDepthRatio);
                            drawingLine = true;

                            //Draw the actual curve.
                            if ((x1 != x2 || y1 != y2)) {
                                // Pairs that truncate to the same pixel are skipped.
                                path.AddLine(x1, y1, x2, y2);
                            }

                            // Stops once the segment end has passed the far edge of the widened
                            // band: the bottom when depth grows downward, the top when the range
                            // is reversed.
                            if (startDepth <= endDepth && y2 > ClipRect.Bottom + pixelTrashold) {
                                break;
                            }
                            else if (startDepth >= endDepth && y2 < ClipRect.Top - pixelTrashold) {
                                break;
                            }
                        }
                        //Curve value is invalid, start a new line
                        else {
                            // At the end of a valid run, SetMarkers marks the path there; a valid
                            // sample lying between two null ones is added as a zero-length line so
                            // it still appears as a point.
                            if ((double)Values[i] == NullValue && i > 0 && (double)Values[i - 1] != NullValue)
                                path.SetMarkers();
                            else if ((double)Values[i] != NullValue && i > 0 && (double)Values[i - 1] == NullValue) {
                                double d1val = logarithmic ? Math.Log10((double)Values[i]) : (double)Values[i];
                                x1 = (int)(startDepthOrigin.X + (d1val - curveMin) * curveScale);
                                y1 = (int)(startDepthOrigin.Y + (depth1 - startDepth) * curveDepthRatio);
                                path.AddLine(x1, y1, x1, y1);
                            }
                            
                            // The next pair with two valid samples will compute its start point
                            // afresh.
                            drawingLine = false;
                        }

                        // Also stops when the next valid sample lies outside the startDepth to
                        // endDepth range.
                        if ((double)Values[i + 1] != NullValue && (depth2 > Math.Max(startDepth, endDepth) || depth2 < Math.Min(startDepth, endDepth))) {
                            break;
                        }
                    }
                }
            }
            catch (Exception) {}
            
            return path;
        }

        /// <summary>
        /// Maps the samples the same way into the rectangle at StartDepthOrigin of size width by
        /// height. Each segment end is then passed to GeometryCalculations.TransformPoint together
        /// with that rectangle's four corners and the points leftTop, leftBottom, rightTop and
        /// rightBottom. The returned path holds the transformed segments, and original is replaced
        /// with a new path holding the same segments untransformed. Exceptions are not caught here.
        /// </summary>
        public GraphicsPath GetCurvePathAlongLine(Graphics g, PointF StartDepthOrigin, float width, float height, double startDepth, double endDepth, UnitOfMeasure.DepthUnitType depthUnit, bool logarithmic, PointF leftTop, PointF leftBottom, PointF rightTop, PointF rightBottom, ref GraphicsPath original)
        {
            int pixelTrashold = 0;
            RectangleF ClipRect = new RectangleF(StartDepthOrigin, new SizeF(width, height));
            GraphicsPath path = new GraphicsPath();
            // Assigned before the display check, so the caller gets a new, possibly empty, path
            // back on every return.
            original = new GraphicsPath();
            if (!IsCurveDisplayed(logarithmic))
                return path;
            double curveDepthRatio = height / (endDepth - startDepth);
            double curveMin = 0;
            if (DisplayModeLeft == DisplayRange.Fit)
                curveMin = MinValue;
            else
                curveMin = CurveScaleLeft;
            double curveMax = 0;
            if (DisplayModeRight == DisplayRange.Fit)
                curveMax = MaxValue;
            else
                curveMax = CurveScaleRight;
            if (logarithmic)
            {
                curveMin = Math.Log10(curveMin);
                curveMax = Math.Log10(curveMax);
            }
            double curveScale = 0;
            if (curveMax - curveMin != 0)
                curveScale = width / (curveMax - curveMin);
            // With no threshold and strict comparisons, a sample exactly at startDepth (y equal to
            // the top) is passed over here; the step back below brings it in when it is non-null.
            int firstDataPoint = 0;
            for (int i = 0; i < Depths.Count; i++)
            {
                double depth = UnitOfMeasure.ConvertUnits((double)Depths[i], DepthUnit, depthUnit);
                if ((double)Values[i] != NullValue && depth <= Math.Max(startDepth, endDepth) && depth >= Math.Min(startDepth, endDepth))
                {
                    int y = (int)(StartDepthOrigin.Y + (depth - startDepth) * curveDepthRatio);
                    if (y > ClipRect.Top - pixelTrashold && y < ClipRect.Bottom + pixelTrashold)
                    {
                        firstDataPoint = i;
                        break;
                    }
                }
            }
            bool drawingLine = false;
            int x1 = 0;
            int y1 = 0;
            int x2 = 0;
            int y2 = 0;
            if (firstDataPoint < Depths.Count - 1)
            {
                //Don't break Bitmap-like curves.  Draw them all!
                if (firstDataPoint > 0 && (double)Values[firstDataPoint - 1] != NullValue)
                {
                    firstDataPoint--;
                }
                // Same pair walk as GetCurvePath; points are computed as integers and then widened
                // to PointF for the transform.
                for (int i = firstDataPoint; i < Depths.Count - 1; i++)
                {
                    double depth1 = UnitOfMeasure.ConvertUnits((double)Depths[i], DepthUnit, depthUnit);
                    double depth2 = UnitOfMeasure.ConvertUnits((double)Depths[i + 1], DepthUnit, depthUnit);
                    if ((double)Values[i] != NullValue && (double)Values[i + 1] != NullValue)
                    {
                        //If this is a simple LASCurve, draw lines
                        if (drawingLine == false)
                        {
                            double d1val = logarithmic ? Math.Log10((double)Values[i]) : (double)Values[i];
                            x1 = (int)(StartDepthOrigin.X + (d1val - curveMin) * curveScale);
                            y1 = (int)(StartDepthOrigin.Y + (depth1 - startDepth) * curveDepthRatio);
                        }
                        else
                        {
                            x1 = x2;
                            y1 = y2;
                        }
                        double d2val = logarithmic ? Math.Log10((double)Values[i + 1]) : (double)Values[i + 1];
                        x2 = (int)(StartDepthOrigin.X + (d2val - curveMin) * curveScale);
                        y2 = (int)(StartDepthOrigin.Y + (depth2 - startDepth) * curveDepthRatio);
                        drawingLine = true;

                        //Draw the actual curve.
                        if ((x1 != x2 || y1 != y2))
                        {
                            // transform
                            PointF point1start = GeometryCalculations.TransformPoint(new PointF(x1, y1), StartDepthOrigin, new PointF(StartDepthOrigin.X, StartDepthOrigin.Y + height), new PointF(StartDepthOrigin.X + width, StartDepthOrigin.Y), new PointF(StartDepthOrigin.X + width, StartDepthOrigin.Y + height),
                                        leftTop, leftBottom, rightTop, rightBottom);
                            PointF point1end = GeometryCalculations.TransformPoint(new PointF(x2, y2), StartDepthOrigin, new PointF(StartDepthOrigin.X, StartDepthOrigin.Y + height), new PointF(StartDepthOrigin.X + width, StartDepthOrigin.Y), new PointF(StartDepthOrigin.X + width, StartDepthOrigin.Y + height),
                                        leftTop, leftBottom, rightTop, rightBottom);

                            // original receives the untransformed segment and path the transformed
                            // one, so both get one entry per drawn pair.
                            original.AddLine(x1, y1, x2, y2);
                            path.AddLine(point1start, point1end);
                        }

                        if (startDepth <= endDepth && y2 > ClipRect.Bottom + pixelTrashold)
                        {
                            break;
                        }
                        else if (startDepth >= endDepth && y2 < ClipRect.Top - pixelTrashold)
                        {
                            break;
                        }
                    }
                    //Curve value is invalid, start a new line
                    else
                    {
                        // No marker is set at the end of a valid run here; only a lone valid
                        // sample between null ones is added, as a zero-length line in both paths.
                        if ((double)Values[i] != NullValue && i > 0 && (double)Values[i - 1] == NullValue)
                        {
                            double d1val = logarithmic ? Math.Log10((double)Values[i]) : (double)Values[i];
                            x1 = (int)(StartDepthOrigin.X + (d1val - curveMin) * curveScale);
                            y1 = (int)(StartDepthOrigin.Y + (depth1 - startDepth) * curveDepthRatio);

                            PointF point1start = GeometryCalculations.TransformPoint(new PointF(x1, y1), StartDepthOrigin, new PointF(StartDepthOrigin.X, StartDepthOrigin.Y + height), new PointF(StartDepthOrigin.X + width, StartDepthOrigin.Y), new PointF(StartDepthOrigin.X + width, StartDepthOrigin.Y + height),
                                    leftTop, leftBottom, rightTop, rightBottom);

                            path.AddLine(point1start, point1start);
                            original.AddLine(x1, y1, x1, y1);
                        }

                        drawingLine = false;
                    }
                    if ((double)Values[i + 1] != NullValue && (depth2 > Math.Max(startDepth, endDepth) || depth2 < Math.Min(startDepth, endDepth)))
                    {
                        break;
                    }
                }
            }
            return path;
        }
        #endregion
        #region private methods
        /// <summary>
        /// Initialize default display settings
        /// </summary>
        private void DisplayDefaults()
        {
            // Matching is by exact, case-sensitive comparison; a mnemonic that matches none of
            // these keeps the field defaults, a blue line and Fit on both sides.
            if (m_mnemonic.CompareTo("GR") == 0 || m_mnemonic.CompareTo("GRS") == 0)
            {
                m_lineColor = Color.Green;
            }
            else if (m_mnemonic.CompareTo("SP") == 0 || m_mnemonic.CompareTo("SPR") == 0)
            {
                m_lineColor = Color.Red;
            }
            else if (m_mnemonic.CompareTo("CALI") == 0 || m_mnemonic.CompareTo("CALS") == 0)
            {
                m_lineColor = Color.Black;
            }
            else if (m_mnemonic.CompareTo("ILD") == 0)
            {
                // ILD and the four mnemonics after it also switch both sides to Clip with a fixed
                // 0 to 100 scale, so MinValue and MaxValue no longer set their x range.
                m_lineColor = Color.Blue;
                m_curveScaleLeft = 0;
                m_curveScaleRight = 100;
                m_displayModeLeft = DisplayRange.Clip;
                m_displayModeRight = DisplayRange.Clip;
            }
            else if (m_mnemonic.CompareTo("ILM") == 0)
            {
                m_lineColor = Color.Orange;
                m_curveScaleLeft = 0;
                m_curveScaleRight = 100;
                m_displayModeLeft = DisplayRange.Clip;
                m_displayModeRight = DisplayRange.Clip;
            }
            else if (m_mnemonic.CompareTo("GURD") == 0)
            {
                m_lineColor = Color.Brown;
                m_curveScaleLeft = 0;
                m_curveScaleRight = 100;
                m_displayModeLeft = DisplayRange.Clip;
                m_displayModeRight = DisplayRange.Clip;
            }
            else if (m_mnemonic.CompareTo("LL8") == 0)
            {
                m_lineColor = Color.Green;
                m_curveScaleLeft = 0;
                m_curveScaleRight = 100;
                m_displayModeLeft = DisplayRange.Clip;
                m_displayModeRight = DisplayRange.Clip;
            }
            else if (m_mnemonic.CompareTo("SFL") == 0) {
                m_lineColor = Color.Red;
                m_curveScaleLeft = 0;
                m_curveScaleRight = 100;
                m_displayModeLeft = DisplayRange.Clip;
                m_displayModeRight = DisplayRange.Clip;
            }
        }

        /// <summary>
        /// Delete LAS Curve data
        /// </summary>
        private void DeleteLASData()
		{
			// Header and samples return to their initial values; mnemonic, identifiers, ValueCount
			// and display settings are kept.
			m_unit = "";							// unit / unit of measure
			m_description = "";						// description
			m_apiCode = "";							// API code
			m_well = "Unknown";						// well name
			// Header parameters
			m_min = 0;
			m_max = 0;
			m_start = 0;
			m_stop = 0;
			m_step = 0;
			m_dUnit = UnitOfMeasure.DepthUnitType.None;
            m_null = 0;
			//empty curve values
            m_depths.Clear();
            // The lists are cleared in place, so anyone else holding the same ArrayList through
            // Depths or Values sees it empty too.
            m_values.Clear();
            m_originalFileName = null;
		}

        /// <summary>
        /// Copy mnemonic specific data excluding LAS specific data and display data
        /// </summary>
        /// <param name="aCurve">Curve to copy to.</param>
        public void CopyMnemonicData(LASCurve aCurve)
        {
            // Copies mnemonic, unit and description plus every display setting except Selected;
            // API code, well, depth limits, null value, samples and identifiers stay as they were
            // in aCurve.
            aCurve.m_mnemonic = m_mnemonic;
            aCurve.m_unit = m_unit;					// unit / unit of measure
            aCurve.m_description = m_description;					// description
            aCurve.m_lineColor = m_lineColor;
            aCurve.m_lineWidth = m_lineWidth;				// line property
            aCurve.m_lineStyle = m_lineStyle;
            aCurve.m_curveScaleLeft = m_curveScaleLeft;			// fill methods
            aCurve.m_curveScaleRight = m_curveScaleRight;
            aCurve.m_displayModeLeft = m_displayModeLeft;
            aCurve.m_displayModeRight = m_displayModeRight;
            aCurve.m_displayMode = m_displayMode;
            aCurve.m_fillMode = m_fillMode;
            aCurve.m_fillPattern = m_fillPattern;
            aCurve.m_foreColor = m_foreColor;
            aCurve.m_backColor = m_backColor;
            aCurve.m_solidColor = m_solidColor;
            aCurve.m_gradStartColor = m_gradStartColor;		// Starting color for gradient fill
            aCurve.m_gradEndColor = m_gradEndColor;
            aCurve.m_gradStart = m_gradStart;					// gradient fill start (for all)
            aCurve.m_gradEnd = m_gradEnd;
            aCurve.m_fillDir = m_fillDir;					// Additional "to curve" fill
            aCurve.m_startFillExists = m_startFillExists;
            aCurve.m_startFill = m_startFill;
            aCurve.m_endFillExists = m_endFillExists;
            aCurve.m_endFill = m_endFill;
            aCurve.m_toCurveFill = m_toCurveFill;
        }

        /// <summary>
        /// Copy LAS curve data.
        /// </summary>
        /// <param name="aCurve">Curve to copy to.</param>
        private void CopyLASData(LASCurve aCurve)
		{
            // Writes aCurve's fields directly, so the Mnemonic setter's empty check is not applied
            // to the copy.
            aCurve.m_mnemonic = m_mnemonic;
			aCurve.m_unit = m_unit;					// unit / unit of measure
			aCurve.m_description = m_description;					// description
			aCurve.m_apiCode = m_apiCode;						// API code
			aCurve.m_well = m_well;					// well name
			aCurve.m_min = m_min;
			aCurve.m_max = m_max;
			aCurve.m_start = m_start;
			aCurve.m_stop = m_stop;
			aCurve.m_step = m_step;
			aCurve.m_dUnit = m_dUnit;
			aCurve.m_null = m_null;
            // AddRange appends to aCurve's existing lists; afterwards the two curves have separate
            // lists holding the same entries.
            aCurve.Depths.AddRange(m_depths);
            aCurve.Values.AddRange(m_values);
            aCurve.SampleID = SampleID;
            aCurve.CurveID = CurveID;
            aCurve.IndexCurveID = IndexCurveID;
            aCurve.IndexSampleID = IndexSampleID;
            aCurve.ValueCount = ValueCount;
            aCurve.WellLogID = WellLogID;
            aCurve.OriginalFileName = OriginalFileName;
		}

        /// <summary>
        /// Copy curve's data for displaying purposes.
        /// </summary>
        /// <param name="aCurve">Curve to copy to</param>
        private void CopyDisplayData(LASCurve aCurve)
		{
			// Covers every display field except Selected; text, header and samples are left to
			// CopyLASData.
			aCurve.m_lineColor = m_lineColor;
			aCurve.m_lineWidth = m_lineWidth;				// line property
			aCurve.m_lineStyle = m_lineStyle;
			aCurve.m_curveScaleLeft = m_curveScaleLeft;			// fill methods
			aCurve.m_curveScaleRight = m_curveScaleRight;
			aCurve.m_displayModeLeft = m_displayModeLeft;
			aCurve.m_displayModeRight = m_displayModeRight;
			aCurve.m_displayMode = m_displayMode;
			aCurve.m_fillMode = m_fillMode;
			aCurve.m_fillPattern = m_fillPattern;
			aCurve.m_foreColor = m_foreColor;
			aCurve.m_backColor = m_backColor;
			aCurve.m_solidColor = m_solidColor;
			aCurve.m_gradStartColor = m_gradStartColor;		// Starting color for gradient fill
			aCurve.m_gradEndColor = m_gradEndColor;
			aCurve.m_gradStart = m_gradStart;					// gradient fill start (for all)
			aCurve.m_gradEnd = m_gradEnd;
			aCurve.m_fillDir = m_fillDir;					// Additional "to curve" fill
			aCurve.m_startFillExists = m_startFillExists;
			aCurve.m_startFill = m_startFill;
			aCurve.m_endFillExists = m_endFillExists;
			aCurve.m_endFill = m_endFill;
			aCurve.m_toCurveFill = m_toCurveFill;
		}
        
        #endregion
    }

    /// <summary>
    /// LASCurveList - a custom collection of LASCurve object.
    /// </summary>
    public class LASCurveList
    {
        /// <summary>
        /// Adds nothing to CollectionBase; the list reaches Add, Insert and the indexer through an
        /// IList cast because CollectionBase implements those members explicitly.
        /// </summary>
        public class CurveCollection : System.Collections.CollectionBase
        {
        }
        /// <summary>
        /// Element count refreshed after every change; Get, Insert and Delete(LASCurve) use it as
        /// their bound instead of the collection's own count, so a value written through Count
        /// shifts those bounds without touching the stored curves.
        /// </summary>
        private int m_nCount;
        private CurveCollection m_colCurves = new CurveCollection();
        public int Count
        {
            get { return m_nCount; }
            set { m_nCount = value; }
        }

        public LASCurveList() { }
        public LASCurveList (int count) 
        {
            // Creates count default curves; zero or a negative count leaves the list empty.
            for (int i = 0; i < count; i++)
	        {
                Add();
	        }
        }
        /// <summary>
        /// Deletes all elements from the collection.
        /// </summary>
        public void Clear()
        {
            m_colCurves.Clear();
            m_nCount = 0;
        }
        /// <summary>
        /// Return curve with the specified index.
        /// </summary>
        /// <param name="aIndex">Zero-based index into collection</param>
        /// <returns>Curve with the specified index.</returns>
        public LASCurve Get(int aIndex)
        {
            // Out-of-range indexes return null rather than throwing.
            if (aIndex < 0 || aIndex >= m_nCount)
                return null;
            return (LASCurve)((IList)m_colCurves)[aIndex];
        }
        /// <summary>
        /// Add new curve.
        /// </summary>
        /// <returns>Returns newly added curve.</returns>
        public LASCurve Add()
        {
            // The new curve comes from the parameterless constructor, so it has no mnemonic and
            // only the field-default display settings.
            LASCurve aCurve = new LASCurve();
            ((IList)m_colCurves).Add(aCurve);
            m_nCount = m_colCurves.Count;
            return aCurve;
        }
        /// <summary>
        /// Add a curve to the collection.
        /// </summary>
        /// <param name="aCurve">Curve to add to the collection.</param>
        /// <returns>Returns newly added curve.</returns>
        public LASCurve Add(LASCurve aCurve)
        {
            ((IList)m_colCurves).Add(aCurve);
            // The same instance can be added more than once; each add stores another reference.
            m_nCount = m_colCurves.Count;
            return aCurve;
        }
        /// <summary>
        /// Insert a curve into the collection at the specified position.
        /// </summary>
        /// <param name="aIndex">Zero-based position.</param>
        /// <param name="aCurve">Curve to insert.</param>
        /// <returns>Returns newly added curve.</returns>
        public LASCurve Insert(int aIndex, LASCurve aCurve)
        {
            ((IList)m_colCurves).Insert(Math.Min(Math.Max(0, aIndex), m_nCount), aCurve);
            // The insert above clamps the index to 0 through Count: with 5 curves, -3 inserts at
            // the front and 99 appends at the end.
            m_nCount = m_colCurves.Count;
            return aCurve;
        }
        /// <summary>
        /// Insert a new curve into the collection at the specified position.
        /// </summary>
        /// <param name="aIndex">Zero-based position.</param>
        /// <returns>Returns newly added curve.</returns>
        public LASCurve Insert(int aIndex)
        {
            // Same clamping as the other Insert overload; the inserted curve is a default one.
            LASCurve aNewCurve = new LASCurve();
            ((IList)m_colCurves).Insert(Math.Min(Math.Max(0, aIndex), m_nCount), aNewCurve);
            m_nCount = m_colCurves.Count;
            return aNewCurve;
        }
        /// <summary>
        /// Delete curve with the specified index.
        /// </summary>
        /// <param name="aIndex">Zero-based index.</param>
        public void Delete(int aIndex)
        {
            // No clamping here: CollectionBase.RemoveAt throws ArgumentOutOfRangeException for an
            // index outside the list.
            m_colCurves.RemoveAt(aIndex);
            m_nCount = m_colCurves.Count;
        }

        public void Delete(LASCurve tr)
        {
            // Matches by reference, since LASCurve does not overload ==, removes only the first
            // occurrence and does nothing when tr is not in the list.
            for (int i = 0; i < m_nCount; i++)
            {
                if (Get(i) == tr)
                {
                    Delete(i);
                    return;
                }
            }
        }
    }
}
