/*
 * Holds two float coordinates and an int kind; both constructors are private, and the kind
 * defaults to 0.
 */
namespace Mivoza.Pdf.Render.NETStandard
{
    internal class SolutionHelper
    {
        internal float addressPosition;
        internal float activeWrapper;
        internal int activeSyncObject;

        private SolutionHelper()
        {
        }

        private SolutionHelper(float x, float y, int type = 0)
        {
            this.addressPosition = x;
            this.activeWrapper = y;
            this.activeSyncObject = type;
        }
    }
}
