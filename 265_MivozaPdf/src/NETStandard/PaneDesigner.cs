/*
 * Plain record of internal fields, mostly fixed-width unsigned numbers plus one byte array. It has
 * no constructor or logic, so users set and read the fields directly, and every field starts at
 * zero or null.
 */
namespace Mivoza.Pdf.NETStandard
{
	internal class PaneDesigner
	{
    internal ushort addressPosition;
    internal ulong activeWrapper;
    /// <summary>
    /// The only reference-type field, so it stays null until assigned.
    /// </summary>
    internal byte[] activeSyncObject;
    internal ushort previousValues;
    internal ushort handlerLength;
    internal ushort outputCache;
    internal ushort nextColor;
    internal ushort optionsList;
    internal ushort windowCache;
    internal ushort queryCollection;
    internal byte previousLog;
    internal byte parentUri;
    internal byte sessionLength;
    internal ushort keywordsMap;
    internal byte childHandler;
    internal ushort rootLine;
    internal ushort generatorCount;
    internal byte currentTimer;
    internal ushort namesLength;
    internal ushort containerInstance;
    internal byte filterHeader;
    internal byte rootCancel;
    internal byte parentFont;
    internal byte cancelPosition;
    internal ushort childName;
    internal ulong messageAvailable;
    internal ulong activeOptions;
    internal ulong childOutput;
    internal ulong managerID;
    internal ushort sessionPosition;
    internal ulong categoryToken;
    internal ulong lockSet;
    internal ulong urlMap;
    internal ulong parentMessage;
    internal ulong outputInitialized;
    internal ulong userDataLength;
  }
}
