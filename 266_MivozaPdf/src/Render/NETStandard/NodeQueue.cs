/*
 * Holds a mutable X and Y coordinate pair of doubles.
 */
namespace Mivoza.Pdf.Render.NETStandard
{
	internal class NodeQueue
	{
		internal NodeQueue ()
		{
		}

		internal NodeQueue (double x, double y)
		{
			X = x;
			Y = y;
		}

		internal double X { get; set; }

		internal double Y { get; set; }
	}
}
