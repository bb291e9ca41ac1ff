/*
 * Decides whether painting is suppressed through a static FilterAllPaint flag, and queues control
 * invalidations as one-time actions. Setting the flag true triggers a lazily built action whose
 * creation also subscribes a main-thread DispatcherInactive hook that sets the flag back to false.
 * The flag is also raised by the shared OLE message filter's callback, by AllPaintFilter scopes,
 * and by CheckMessageFilter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using callerel.Infrastructure.Shared;
using ggx.DataTypes;

namespace ClassLib
{
	public class PaintFilterManager
	{
		private static ThreadAsyncActionOneTime _activateDispatcher;

		private static bool _filterAllPaint = false;
		
		private static  OleMessageFilter _allPaintMessageFilter;
		
		public static bool FilterAllPaint
		{
			get
			{
				return _filterAllPaint;
			}
			set
			{
				// Setting the value it already holds returns here, so setting true while already
				// true does not trigger the action again.
				if (_filterAllPaint == value)
					return;

				_filterAllPaint = value;
				if (_filterAllPaint) ActivateDispatcher.Trigger();
			}
		}

		public static OleMessageFilter AllPaintMessageFilter
		{
			get
			{
				if (_allPaintMessageFilter == null)
				{
					_allPaintMessageFilter = new OleMessageFilter(delegate
					                                              	{
																		FilterAllPaint = true;
					                                              	});
					
				}
				return _allPaintMessageFilter;
			}
		}

		
		public static bool ShouldCheckMessageFilter
		{get; set;}

		/// <summary>
		/// One invalidate action per control; entries are removed when the control is disposed.
		/// </summary>
		private static readonly Dictionary<Control, ThreadAsyncActionOneTime> _controlActions = new Dictionary<Control, ThreadAsyncActionOneTime>();

		/// <summary>
		/// Scope that forces FilterAllPaint on; only a scope that found it off turns it back off,
		/// so an inner nested scope leaves an outer one's setting in place.
		/// </summary>
		public class AllPaintFilter: IDisposable
		{
			private readonly bool _oldFilterAllPaint;

			public AllPaintFilter()
			{
				this._oldFilterAllPaint = PaintFilterManager.FilterAllPaint;
				PaintFilterManager.FilterAllPaint = true;
				
			}

			public void Dispose()
			{
				if (PaintFilterManager.FilterAllPaint && !this._oldFilterAllPaint)
				{
					PaintFilterManager.FilterAllPaint = this._oldFilterAllPaint;
				}
			}
		}

		private static ThreadAsyncActionOneTime ActivateDispatcher
		{
			get
			{
				if (_activateDispatcher == null)
				{
					// The action body is empty; the flag is cleared only by the DispatcherInactive
					// hook subscribed alongside it.
					_activateDispatcher = new ThreadAsyncActionOneTime(
						delegate
						{
						}
					);
					
					ThreadController.Instance.MainThreadDispatcher.Hooks.DispatcherInactive += delegate
						{
							FilterAllPaint = false;
						};
					
				}
				return _activateDispatcher;
			}
		}
	
		
		public static void QueueInvalidate(Control control)
		{
			ThreadAsyncActionOneTime threadAsyncActionOneTime;
			// The first call for a control builds and caches its action; later calls reuse it, so
			// repeated requests go through the same one-time action.
			if (!_controlActions.TryGetValue(control, out threadAsyncActionOneTime))
			{
                
				threadAsyncActionOneTime =
				        new ThreadAsyncActionOneTime(
				                delegate
				                {
				                    control.Invalidate();
				                }
				        );
				_controlActions[control] = threadAsyncActionOneTime;
			    control.Disposed += control_Disposed;
			}
			threadAsyncActionOneTime.Trigger();
		}

        static void control_Disposed(object sender, EventArgs e)
        {
            Control thisControl = sender as Control;
            thisControl.Disposed -= control_Disposed;
            _controlActions.Remove(thisControl);
        }

		public static void ResetMainThreadDependencies()
		{
			FilterAllPaint = false;
			// Nulling the lazy fields makes the next access create new objects and subscribe the
			// hook again.
			_activateDispatcher = null;
			_allPaintMessageFilter = null;
		}

		public static IOleMessageFilter InstallFilterAllPaintFilter()
		{
			OleMessageFilter filterAllPaintFilter;
			return InstallFilterAllPaintFilter(out filterAllPaintFilter);
		}

		public static IOleMessageFilter InstallFilterAllPaintFilter(out OleMessageFilter filterAllPaintFilter)
		{
			filterAllPaintFilter = AllPaintMessageFilter;
			
			return OleMessageFilterManager.Register(filterAllPaintFilter);
		}
		

		public static bool ShouldFilterPaint()
		{
			if (ShouldCheckMessageFilter)
				CheckMessageFilter();

			if (FilterAllPaint)
				return true;

			return false;
		}

		/// <summary>
		/// Temporarily registers the paint filter to read which filter was installed, then always
		/// re-registers the previous one, in the finally block or, when there was none, at once.
		/// </summary>
		private static void CheckMessageFilter()
		{
			try
			{
				var filter = AllPaintMessageFilter;
				var oldFilter = OleMessageFilterManager.Register(filter);
				if (oldFilter != null)
				{
					var isComObject = Marshal.IsComObject(oldFilter);
					try
					{
						// When some other filter is installed it returns early, raising
						// FilterAllPaint only if that filter is a COM object; the finally block
						// still puts it back.
						if (oldFilter != filter)
						{
							if (isComObject)
							{
								FilterAllPaint = true;
							}
							return;
						}
					}
					finally
					{
						OleMessageFilterManager.Register(oldFilter);

						if (isComObject)
						{
							// Releases the COM reference that Register handed back, after it has
							// been re-registered.
							Marshal.ReleaseComObject(oldFilter);
							
						}
					}
				}
				else
					OleMessageFilterManager.Register(null);
			}
			catch (Exception e)
			{
				// Failures are logged and swallowed, so ShouldFilterPaint still returns the
				// current flag.
				EventLogger.Logger.LogErrorEvent(e);
			}
		}
	}
}
