/*
 * Holds one set of rendering values as a mutable record: a bounding box, two rendering surfaces, a
 * blend mode, a matrix, two ints, three doubles and an object. Each value is read and written
 * through its own internal property, which stores or returns the field with no checks and no side
 * effects. ToolboxDesigner keeps instances of this record on a last-in, first-out stack, and the
 * record does nothing to copy its values when pushed.
 */
using System;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NetStandard
{
    class Activator
    {
        private BoundingBox captionHandle;
        private PdfRenderingSurface lastColor;
        private PdfRenderingSurface filterSet;
        private PdfBlendMode userDataCollection;
        private int line;
        private double childWindow;
        private PdfMatrix lineDisposed;
        private double syncObjectMap;
        private double childFilter;
        private int windowSet;
        private object firstFilter;

        /// <summary>
        /// The constructor assigns nothing. The int and double properties therefore read zero, and
        /// the surface and object properties read null, until a caller sets them.
        /// </summary>
        internal Activator()
        {
        }

        internal BoundingBox ClearQueue
        {
            get { return captionHandle; }
            set { captionHandle = value; }
        }

        internal PdfRenderingSurface ConnectGroup
        {
            get { return lastColor; }
            set { lastColor = value; }
        }

        internal PdfRenderingSurface AttachXmlFile
        {
            get { return filterSet; }
            set { filterSet = value; }
        }

        internal PdfBlendMode IncreaseControl
        {
            get { return userDataCollection; }
            set { userDataCollection = value; }
        }

        internal int CloneDevice
        {
            get { return line; }
            set { line = value; }
        }

        internal double QuoteOutline
        {
            get { return childWindow; }
            set { childWindow = value; }
        }

        internal PdfMatrix DisableEmulator
        {
            get { return lineDisposed; }
            set { lineDisposed = value; }
        }

        internal double AttachContext
        {
            get { return syncObjectMap; }
            set { syncObjectMap = value; }
        }

        internal double TestContext
        {
            get { return childFilter; }
            set { childFilter = value; }
        }

        internal int ChangeBookmark
        {
            get { return windowSet; }
            set { windowSet = value; }
        }

        internal object ReduceEmulator
        {
            get { return firstFilter; }
            set { firstFilter = value; }
        }
    }
}
