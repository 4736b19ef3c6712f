/*
 * Delegate type mapping a single double argument to a double result.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
	internal delegate double ConnectionToken(double d);
}
