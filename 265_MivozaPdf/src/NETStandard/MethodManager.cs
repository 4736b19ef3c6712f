/*
 * Extends SymbolStack with two read-only int properties and two methods that take three ints, a
 * FileDictionary and a DriveFactory. Its DisposeTextFile repeats the inherited signature, so one
 * public method satisfies both.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal interface MethodManager : SymbolStack
	{
		FileDictionary DisposeTextFile(int first, int second);

		DriveFactory JoinIcon(int first, int second, int third, FileDictionary dictionary, DriveFactory factory);

		DriveFactory FreeNode(int first, int second, int third, FileDictionary dictionary, DriveFactory factory);

		int GenerateWindow { get; }

		int SplitAction { get; }
	}
}
