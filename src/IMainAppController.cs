using System.Windows.Forms;

namespace ClassLib
{
	/// <summary>
	/// API to support MainFrame, more specific than IMainAppView.
	/// </summary>
	public interface IMainAppController
	{
		/// <summary>
		/// Exposes application-wide services plus the depth unit display choice.
		/// </summary>
		SecurityController SecurityController { get; }
		IMainAppView MainAppView { get; }
		TimeLog TimeLog { get; }

		bool DisplayDepthUnitMetric { get; }

	}

}
