using System;
using System.Collections.Generic;

namespace Mivoza.Pdf.Render.NetStandard
{
    /// <summary>
    /// Saved drawing states, last in first out. Pop and Peek throw InvalidOperationException when
    /// the stack is empty.
    /// </summary>
    class ToolboxDesigner
    {
        private Stack<Activator> captionHandle;

        internal ToolboxDesigner() { captionHandle = new Stack<Activator>(); }
        internal int BuildDrive { get { return captionHandle.Count; } }

        /// <summary>
        /// Pushes the reference, so changes made to that Activator afterwards also show in the
        /// saved state.
        /// </summary>
        internal void ListStore(Activator captionHandle) { this.captionHandle.Push(captionHandle); }
        internal Activator FindEditor() { return captionHandle.Pop(); }
        internal Activator QuoteVector() { return captionHandle.Peek(); }
    }
}
