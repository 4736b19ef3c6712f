/*
 * Base with four virtual members that do nothing; SearchIcon returns 0 and leaves its ref
 * arguments unchanged.
 */
namespace Mivoza.Pdf.Render.NETStandard
{
    internal class ToolbarConverter
    {
        public ToolbarConverter()
        {
        }

        internal virtual void BuildStream(double x, double y, int count)
        {
        }

        internal virtual void ConnectPackage(int value)
        {
        }

        internal virtual int SearchIcon(ref double x, ref double y)
        {
            return 0;
        }

        internal virtual void RebuildCondition()
        {
        }
    }
}
