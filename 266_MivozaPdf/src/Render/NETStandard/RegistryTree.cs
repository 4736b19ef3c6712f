/*
 * Base vertex source: Vertex returns 0 and leaves x and y unchanged, and Rewind does nothing.
 */
namespace Mivoza.Pdf.Render.NETStandard
{
    internal class RegistryTree
    {
        public RegistryTree()
        {
        }

        internal virtual int Vertex(ref double x, ref double y)
        {
            return 0;
        }

        internal virtual void Rewind(int value)
        {
        }
    }
}
