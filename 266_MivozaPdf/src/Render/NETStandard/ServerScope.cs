using System.Security.Principal ;

namespace Mivoza.Pdf.Render.NETStandard
{
	/// <summary>
	/// Plain holder of five double values; it has no behaviour here.
	/// </summary>
	internal class ServerScope
	{
		internal double addressPosition ;
		internal double activeWrapper ;
		internal double activeSyncObject ;
		internal double previousValues ;
        internal double handlerLength ;
    }
}
