/*
 * Declares the COM interface of an Office ribbon control as passed to callbacks, exposing only its
 * Tag string, read through dispatch id 3 and marshalled as a BSTR.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.CustomMarshalers;
using System.Security;

namespace Microsoft.Office.Core
{
	[TypeIdentifier]
	[Guid("000C0395-0000-0000-C000-000000000046")]
	[ComImport]
	public interface IRibbonControl
	{
		[DispId(3)]
		string Tag
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(3)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
	}
}
