/*
 * Lets an object render a client control's content into a bitmap cache when needed.
 */
using System.Windows.Forms;

namespace ClassLib
{
	public interface IBitmapCachePaintable
	{
		bool NeedsRender { get; }
		Control Client { get; }
		void RenderBitmapCache(System.Drawing.Graphics g, System.Drawing.Rectangle clientRectangle, System.Drawing.Rectangle clipRectangle);
	}
}
