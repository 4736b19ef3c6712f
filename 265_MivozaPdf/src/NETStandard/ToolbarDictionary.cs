/*
 * Field-only record mixing unsigned and signed 16-bit numbers with one byte array; all fields
 * start at zero or null.
 */
namespace Mivoza.Pdf.NETStandard
{
	internal class ToolbarDictionary
	{
    internal ushort addressPosition;
    internal byte[] activeWrapper;
    internal ushort activeSyncObject;
    internal ushort previousValues;
    internal ushort handlerLength;
    internal ushort outputCache;
    internal short nextColor;
    internal short optionsList;
    internal short windowCache;
    internal short queryCollection;
    internal short previousLog;
    internal short parentUri;
    internal short sessionLength;
	}
}
