/*
 * Holds a point's x and y with its red, green and blue values as plain mutable doubles, with no
 * logic of its own.
 */
using System.Security.Principal ;

namespace Mivoza.Pdf.Render.NETStandard
{
	internal class ServerScope
	{
		internal double x ;
		internal double y ;
		internal double red ;
		internal double green ;
        internal double blue ;
    }
}
