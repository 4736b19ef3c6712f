/*
 * Holds two fixed-size tables filled at construction: a 4×32 grid of doubles and a 4×4 grid of
 * NodeQueue objects, so no row or cell starts null.
 */
namespace Mivoza.Pdf.Render.NETStandard;
internal class ActivatorSet
{
    internal NodeQueue[][] addressPosition;
    internal double[][] activeWrapper;

    internal ActivatorSet()
    {
        activeWrapper = new double[4][];
        for (int index = 0; index < 4; index++)
        {
            activeWrapper[index] = new double[32];
        }
        addressPosition = new NodeQueue[4][];
        for (int index = 0; index < addressPosition.Length; index++)
        {
            addressPosition[index] = new NodeQueue[4];
            for (int index2 = 0; index2 < addressPosition[index].Length; index2++)
            {
                // Each cell gets its own new NodeQueue, so the sixteen cells never share an
                // instance.
                addressPosition[index][index2] = new NodeQueue();
            }
        }
    }
}
