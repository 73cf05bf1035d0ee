using System;
using System.Windows.Forms;

namespace Zenvatec
{
    /// <summary>
    /// Shows the wait cursor until it is disposed, then puts the earlier cursor back.
    /// </summary>
    public sealed class WaitCursor : IDisposable
    {
        private readonly Cursor previous;

        public WaitCursor()
        {
            previous = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            Cursor.Current = previous;
        }
    }
}
