/*
 * Declares the COM interface Office calls on an add-in to obtain ribbon markup: GetCustomUI
 * receives the ribbon id and returns the custom UI XML as a BSTR.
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
	[Guid("000C0396-0000-0000-C000-000000000046")]
	[ComImport]
	public interface IRibbonExtensibility
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(1)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetCustomUI([In] [MarshalAs(UnmanagedType.BStr)] string RibbonID);
	}
}
