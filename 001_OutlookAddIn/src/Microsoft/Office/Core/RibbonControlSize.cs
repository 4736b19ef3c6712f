/*
 * Declares the Office ribbon control sizes as an embedded COM enum, where regular is 0 and large
 * is 1 by declaration order.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.CustomMarshalers;
using System.Security;

namespace Microsoft.Office.Core
{
	[TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.RibbonControlSize")]
	public enum RibbonControlSize
	{
		RibbonControlSizeRegular,
		RibbonControlSizeLarge
	}
}
