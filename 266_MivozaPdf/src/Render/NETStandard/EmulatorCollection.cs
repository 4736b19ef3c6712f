/*
 * Two plain data holders: EmulatorCollection stores one path point with its flags, which
 * BuilderStream appends and reads back, while SymbolResolver only keeps two doubles and an int.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
    internal class EmulatorCollection
    {
        /// <summary>
        /// BuilderStream sets 1 for MoveTo and 2 for LineTo here, and AttachXmlFile tests bit 0x80.
        /// </summary>
        internal int flags;
        internal double x;
        internal double y;
        internal EmulatorCollection()
        {

        }

        /// <summary>
        /// All three fields are value types, so the copy shares nothing with source.
        /// </summary>
        internal EmulatorCollection(EmulatorCollection source)
        {
            this.flags = source.flags;
            x = source.x;
            y = source.y;
        }

        internal EmulatorCollection(double x, double y, int flags)
        {
            this.flags = flags;
            this.x = x;
            this.y = y;
        }
    }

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
