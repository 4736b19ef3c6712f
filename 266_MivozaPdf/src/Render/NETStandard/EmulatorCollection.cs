namespace Mivoza.Pdf.Render.NetStandard
{
    internal class EmulatorCollection
    {
        internal int captionHandle;
        internal double lastColor;
        internal double filterSet;
        internal EmulatorCollection()
        {

        }

        /// <summary>
        /// Copies all three fields, so later changes to the source do not show in this copy.
        /// </summary>
        internal EmulatorCollection(EmulatorCollection captionHandle)
        {
            this.captionHandle = captionHandle.captionHandle;
            lastColor = captionHandle.lastColor;
            filterSet = captionHandle.filterSet;
        }

        internal EmulatorCollection(double captionHandle, double lastColor, int filterSet)
        {
            // Constructor order is (x, y, flags), but the fields hold flags, x, y: captionHandle
            // gets the flags, lastColor gets x, filterSet gets y.
            this.captionHandle = filterSet;
            this.lastColor = captionHandle;
            this.filterSet = lastColor;
        }
    }

    /// <summary>
    /// Stores x, y and an int in constructor order, with the int defaulting to 0.
    /// </summary>
    internal class SymbolResolver
    {
        internal double captionHandle;
        internal double lastColor;
        internal int filterSet;

        internal SymbolResolver()
        {

        }

        internal SymbolResolver(double captionHandle, double lastColor, int filterSet = default(int))
        {
            this.captionHandle = captionHandle;
            this.lastColor = lastColor;
            this.filterSet = filterSet;
        }
    }
}
