using System.Windows.Forms;

namespace ClassLib
{
	/// <summary>
	/// A enumeration constant to identification filters comparison operations
	/// </summary>
	public enum FilterOperation { Equal, NotEqual }
}
