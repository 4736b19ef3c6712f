/*
 * Keeps Activator records on a last-in, first-out stack. Pop removes the newest record and Peek
 * only reads it; both throw InvalidOperationException when Count is zero.
 */
using System;
using System.Collections.Generic;

namespace Mivoza.Pdf.Render.NetStandard
{
    class ToolboxDesigner
    {
        private Stack<Activator> states;

        internal ToolboxDesigner() { states = new Stack<Activator>(); }
        internal int Count { get { return states.Count; } }

        internal void Push(Activator captionHandle) { this.states.Push(captionHandle); }
        internal Activator Pop() { return states.Pop(); }
        internal Activator Peek() { return states.Peek(); }
    }
}
