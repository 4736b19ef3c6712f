/*
 * A path vertex holding its coordinates and the length of the segment to the next vertex, which
 * DisconnectOutline fills in.
 */
namespace Mivoza.Pdf.Render.NETStandard
{
    internal class PathTree
    {
        internal const double addressPosition = 9.9999998245167E-15;
        internal double activeWrapper;
        internal double activeSyncObject;
        internal double previousValues;

        internal PathTree(double x, double y)
        {
            this.activeWrapper = x;
            this.activeSyncObject = y;
            this.previousValues = 0.0;
        }

        internal bool DisconnectOutline(PathTree other)
        {
            double dx = other.activeWrapper - this.activeWrapper;
            double dy = other.activeSyncObject - this.activeSyncObject;
            // Stores the distance on this point and reports whether it exceeds about 1e-14, so
            // near-coincident points count as equal.
            this.previousValues = System.Math.Sqrt(dx * dx + dy * dy);
            return this.previousValues > addressPosition;
        }
    }
}
