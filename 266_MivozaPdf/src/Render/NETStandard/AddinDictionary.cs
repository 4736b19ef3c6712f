/*
 * Plain holder for two doubles and a double array allocated with 32 slots.
 */
namespace Mivoza.Pdf.Render.NETStandard
{
	internal class AddinDictionary
	{
		internal double addressPosition;

		internal double activeWrapper;

		internal double[] activeSyncObject;

		internal AddinDictionary()
		{
			activeSyncObject = new double[32];
		}
	}
}
