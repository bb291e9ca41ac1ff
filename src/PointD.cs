namespace ClassLib
{
	/// <summary>
	/// Represents a pair of coordinates.
	/// </summary>
	public class PointD 
	{
		double x, y;

	    /// <summary>
	    /// Gets or sets the x-coordinate of this Point.
	    /// </summary>
	    public double X
	    {
		    get {return x;}
		    set {x = value;}
	    }

	    /// <summary>
	    /// Gets or sets the y-coordinate of this Point.
	    /// </summary>
	    public double Y
	    {
		    get {return y;}
		    set {y = value;}
	    }
	    #region Constructors

	    /// <summary>
	    /// Initializes a new instance of the Point class with member data left uninitialized.
	    /// </summary>
	    public PointD()
	    {
		    x = double.NaN;
		    y = double.NaN;
	    }

	    /// <summary>
	    /// Initializes a new instance of the Point class with the specified coordinates.
	    /// </summary>
	    /// <param name="x">The horizontal position of the point.</param>
	    /// <param name="y">The vertical position of the point.</param>
	    public PointD(double x, double y)
	    {
		    this.x = x;
		    this.y = y;
	    }
	    #endregion
    }
}
