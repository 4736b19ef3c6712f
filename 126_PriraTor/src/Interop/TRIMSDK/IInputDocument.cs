using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.TRIMSDK
{
	/// <summary>
	/// TypeIdentifier makes this interface equivalent by GUID to the toolkit's own definition, so
	/// the GUID and the member DispIds must stay unchanged or calls will fail at run time.
	/// </summary>
	[ComImport]
	[Guid("8A35454D-6BCB-11D3-B273-00A0C9FC3DC0")]
	[TypeIdentifier]
	public interface IInputDocument
	{
		/// <summary>Sets the document referenced by this object as a file.</summary>
		[DispId(4)]
		void SetAsFile([In][MarshalAs(UnmanagedType.BStr)] string FileName);
	}
}
