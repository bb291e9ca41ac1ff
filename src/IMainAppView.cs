/*
 * Main window contract: components container, status bar, command-UI refresh and wait state.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace ClassLib
{
	public interface IMainAppView : IWin32Window
	{
		IContainer Components { get; }

		IStatusBar StatusBar { get; }

		void UpdateCommandUI();

		void SetWaitState();
	}
}
