/*
 * Holds named short and int constants in a struct with no fields; since they are const, each value
 * is copied into the code that uses it when that code is compiled.
 */
namespace Mivoza.Pdf.NetStandard
{

	internal struct VectorList
	{
		/// <summary>
		/// No two short constants here share a value, and all but three (1, 2 and 6) are negative,
		/// between -177 and -39.
		/// </summary>
		internal const short captionHandle        = -173;
		internal const short lastColor            = -174;
		internal const short filterSet            = -156;
		internal const short userDataCollection   = -157;
		internal const short line                 = -39;
		internal const short childWindow          = -110;
		internal const short lineDisposed         = 0x0002;
		/// <summary>
		/// Unlike the shorts, int values repeat: 0, 1, 2, 7 and 0xFFFF each belong to several
		/// names, so comparing by value cannot tell those names apart.
		/// </summary>
		internal const       int syncObjectMap    = 0x00000002;
		internal const       int childFilter      = 0x00000001;
		internal const       int windowSet        = 0x00000026;
		/// <summary>
		/// 0xFFFF is 65535, above short's maximum of 32767, so it needs int.
		/// </summary>
		internal const       int firstFilter      = 0x0000FFFF;
		internal const       int currentCategory  = 0x0000FFFF;
		internal const short filterLength         = -169;
		internal const short firstManager         = -168;
		internal const short idList               = -161;
		internal const short previousLock         = -160;
		internal const short generatorID          = -159;
		internal const       int nextUserData     = 0x0000FFFF;
		internal const short childCaption         = -163;
		internal const short captionInstance      = -164;
		internal const short addressList          = 0x0001;
		internal const short nodeMap              = -162;
		/// <summary>
		/// From here to logMap every nonzero value is a single bit (1, 2, 4, 8, 16); distinct bits
		/// OR without overlap, e.g. 4 | 16 is 20.
		/// </summary>
		internal const       int pathAvailable    = 0x00000000;
		internal const       int childCancel      = 0x00000001;
		internal const       int uriToken         = 0x00000002;
		internal const       int messageLength    = 0x00000008;
		internal const       int queryPosition    = 0x00000001;
		internal const       int syncObjectToken  = 0x00000004;
		internal const       int pathToken        = 0x00000002;
		internal const       int logMap           = 0x00000010;
		internal const short currentUrl           = -175;
		internal const short lineToken            = -177;
		internal const short parentOutput         = -109;
		internal const short currentNode          = -111;
		internal const short valuesPosition       = 0x0006;
		internal const short nextMessage          = -112;
		/// <summary>
		/// 0x00000001F is 31, the low five bits set; the extra leading zero does not change it.
		/// </summary>
		internal const int userDataHandle         = 0x00000001F;
		internal const int nextGenerator          = 0x00000003;
		internal const int rootName               = 0x00000007;
		internal const int managerHandle          = 0x00000005;
		internal const int filterDisposed         = 0x00000000;
		internal const int nameToken              = 0x00000001;
		internal const int colorCollection        = 0x00000002;
		internal const int lastGenerator          = 0x00000000;
		internal const int urlPosition            = 0x00000007;
		internal const short variableList         = -171;
	}
}
