/*
 * A PathTree vertex that also carries an int kind passed to its constructor.
 */
namespace Mivoza.Pdf.Render.NETStandard
{
    internal class StubInvoker : PathTree
    {
        internal int handlerLength;

        internal StubInvoker(double x, double y, int type)
            : base(x, y)
        {
            this.handlerLength = type;
        }
    }
}
