/*
 * Status bar contract for text and a progress indicator initialized with a range and step, then
 * set, stepped or cleared.
 */
using System;
using System.Windows.Forms;

namespace ClassLib
{
	public interface IStatusBar
	{
		bool TimedUpdateMode { get; set; }

		void SetStatusText(String statusText);
		void Initialize(String statusText, Int32 minVal, Int32 maxVal, Int32 step);
		void SetProgressValue(Int32 value);
		void StepProgress();
		void ClearProgressValue();
	}
}
