using System;
using System.Windows.Forms;

namespace ClassLib
{
    /// <summary>
    /// CursorManager provides a wrapper around the .NET Cursor.  It also provides a "try-finally" safe way to manipulate cursors from code.
    /// </summary>
    /// <example> 
    /// This sample shows how to change the Cursor of a form.
    /// <code>
    /// public void MyEventHandler(object sender, eventargs e)
    /// {
    ///    using(CursorManager cursorMgr = new CursorManager(this,Cursor.Current))
    ///    {
    ///       ...do work here...
    ///    }
    ///    // cursor is restored to original state
    /// }
    /// </code>
    /// </example>
	public class CursorManager : IDisposable
	{
		/// <summary>
		/// Guards against restoring the cursor twice when Dispose runs more than once or from the
		/// finalizer.
		/// </summary>
		private bool _disposed;

	    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "_owner"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "_prevCursor")]
        private readonly Control _owner;
		private readonly Cursor _prevCursor;


        /// <summary>
        /// Initializes a new instance of the CursorManager class, sets the specified 
        /// cursor onto the control that owns it and saves the original cursor.
        /// </summary>
        /// <param name="cursor"></param>
	    public CursorManager(Cursor cursor) : this(null, cursor) { }

        /// <summary>
        /// Initializes a new instance of the CursorManager class, sets the specified 
        /// cursor and saves the original cursor.
        /// </summary>
        /// <param name="owner">Control to get cursor from.  If owner is null the Cursor.Current is used.</param>
        /// <param name="cursor">The cursor to use while handling the event instance.</param>
	    public CursorManager(Control owner, Cursor cursor)
		{
			// A null owner switches to the process-wide Cursor.Current instead of a control's
			// cursor.
			_owner = owner;

			if (_owner != null)
			{
				_prevCursor = _owner.Cursor;
				_owner.Cursor = cursor;
			}
			else
			{
				_prevCursor = Cursor.Current;
				Cursor.Current = cursor;
			}
		}

		/// <summary>
		/// Restores the cursor if the instance was never disposed, through GarbageManager on the
		/// main thread; Dispose suppresses this finalizer once it runs.
		/// </summary>
		~CursorManager()
		{
			GarbageManager.Register(this);
		}
		
        /// <summary>
        /// Restores the original cursor onto the control.  This method always gets called, 
        /// even if an exception occurs.
        /// </summary>
		public void Dispose()
		{
			// The original cursor is restored only on the first call.
			if (!_disposed)
			{
				
					if (_owner != null)
						_owner.Cursor = _prevCursor;
					else
						Cursor.Current = _prevCursor;

					_disposed = true;
				
			}
			GC.SuppressFinalize(this);
		}

	}
}
