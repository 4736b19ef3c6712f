/*
 * Groups int constants in a static class that cannot be instantiated. captionHandle and lastColor
 * both equal 15, and three negative values sit beside 0, 1, 2, 1024 and 16384.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal static class BuilderDictionary
	{
		internal const int captionHandle = 15;

		internal const int lastColor = 15;

		internal const int filterSet = 0;

		internal const int userDataCollection = 1;

		internal const int line = 2;

		internal const int childWindow = -2;

		internal const int lineDisposed = -3;

		internal const int syncObjectMap = -5;

		internal const int childFilter = 16384;

		internal const int windowSet = 1024;
	}
}
