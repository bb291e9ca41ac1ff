/*
 * Raises paint events for drawing foreground and background into a cache.
 */
using System.Windows.Forms;

namespace ClassLib
{
	public interface IPaintToBitmapCache
	{
		event PaintEventHandler PaintToCache;
		event PaintEventHandler PaintBackgroundToCache;
	}
}
