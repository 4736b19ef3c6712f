/*
 * Holds int constants in a struct with no instance fields, so callers read them as DriveOptions
 * members without creating a value. The set mixes large 32-bit values with small ones. Several
 * names share a value: lineDisposed, firstFilter and generatorID are all 0, and windowSet and
 * nextUserData are both 1, so code that compares against one also matches the others.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal struct DriveOptions
	{
		internal const int captionHandle = 1651532643;

		internal const int lastColor = 1919251299;

		internal const int filterSet = 1667523942;

		internal const int userDataCollection = 1668246642;

		internal const int line = 1668112752;

		internal const int childWindow = 1785737827;

		internal const int lineDisposed = 0;

		internal const int syncObjectMap = 17;

		internal const int childFilter = 16;

		internal const int windowSet = 1;

		internal const int firstFilter = 0;

		internal const int currentCategory = 1919251300;

		internal const int filterLength = 1718909296;

		internal const int firstManager = 1785737760;

		internal const int idList = 1768449138;

		internal const int previousLock = 7;

		internal const int generatorID = 0;

		internal const int nextUserData = 1;

		/// <summary>
		/// 0x100 is 256.
		/// </summary>
		internal const int childCaption = 0x100;

		internal const int captionInstance = 1685074537;

		internal const int addressList = 1785737832;

		internal const int nodeMap = 1783636000;

		internal const int pathAvailable = 1885564018;

		internal const int childCancel = 1920099697;

		internal const int uriToken = 1919251232;

		internal const int messageLength = 1970433056;

		internal const int queryPosition = 1970628964;

		internal const int syncObjectToken = 1969843814;

		internal const int pathToken = 1969451892;

		internal const int logMap = 2020437024;
	}
}
