/*
 * Declares the managed entry points into a native imaging library, plus a reference count that
 * governs bringing that library's worker into use and tearing it down. Almost every member is a
 * Cdecl P/Invoke stub. The stubs pass opaque IntPtr handles (a workspace, image buffers, views) or
 * integer image and processor ids, and report status through a Result or a raw return value. The
 * signatures chain together: IX_WrkrInit yields the kind of workspace pointer that buffer, view
 * and processor creation take, and what those yield is what the property, I/O and processing calls
 * take. LoadWorkerDllFromResource and UnloadWorkerDll share a type lock, a counter and a loaded
 * flag, so WorkerLoader's initialize and terminate run once per span of use.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;
using Drarivan.Loader.Net;
namespace Drarivan.ImagXpressSdk
{
    /// <summary>
    /// SuppressUnmanagedCodeSecurity tells runtimes that enforce code access security to skip the
    /// stack walk they would otherwise make on every call from this class into native code. The
    /// many small getters and setters below therefore avoid that per-call check.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public class WorkerImports
	{
		internal static readonly string ProfessionalEdition = "701";
		
		const string ImagXGuid = "{DC85AB9B-EDDC-44FE-A8D9-A8D270F38C98}";
		/// <summary>
		/// Counts load requests not yet matched by an unload. Every call to
		/// LoadWorkerDllFromResource raises it, even when the worker is already loaded, and the
		/// call lowers it again only if it fails.
		/// </summary>
		private static int _Instance = 0;
		/// <summary>
		/// True from the moment WorkerLoaderInitialize returns until WorkerLoaderTerminate runs.
		/// This flag, not the counter, decides whether a load call does real work.
		/// </summary>
		private static bool workerDllLoaded = false;
		/// <summary>
		/// Held between load and unload so that WorkerLoaderTerminate runs on the same instance
		/// that was initialized. A new instance is created only when the flag says nothing is
		/// loaded.
		/// </summary>
		private static WorkerLoader workerLoader;
        #region DLL Imports
        #region ImageBuffer
        /// <summary>
        /// Creates a buffer under the given workspace and hands back two ways to reach it. The
        /// integer id is what IX_GetImageBuffer, IX_ReleaseImageBuffer, IX_DeleteImageBuffer and
        /// PS_SetViewBufferID take. The pointer is what the per-image calls below take. Both are
        /// out parameters, so nothing is passed in through them.
        /// </summary>
        [DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_CreateImageBuffer(IntPtr workspacePointer, out int imageId, out IntPtr imagePointer);
		
		/// <summary>
		/// Maps an id back to its native pointer, so code that kept only the id can still reach the
		/// per-image calls.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetImageBuffer(int imageId, out IntPtr imagePointer);
		
		/// <summary>
		/// Release and delete both work from the id alone; the pointer returned at creation is not
		/// needed for either.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_ReleaseImageBuffer(int imageId);
		
		/// <summary>
		/// Same id-only contract as the release call above; the two differ only in the native entry
		/// point they reach.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_DeleteImageBuffer(int imageId);
		
		/// <summary>
		/// Dispose works from the pointer instead of the id, so a caller holding only an id first
		/// looks the pointer up with IX_GetImageBuffer.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_DisposeImageBuffer(IntPtr imagePointer);
		
		/// <summary>
		/// The callback arrives as a raw IntPtr, so the marshaller converts no delegate here. A
		/// caller that builds the pointer with Marshal.GetFunctionPointerForDelegate must keep that
		/// delegate referenced for as long as native code may call it, because the pointer alone
		/// does not stop the delegate from being collected.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_RegisterImageBufferEventDelegate(IntPtr imagePointer, IntPtr eventDelegatePtr);
		
		/// <summary>
		/// Same raw-pointer contract as the event registration above, for the change notification:
		/// the managed delegate behind the pointer must outlive its use.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_RegisterImageBufferChangedDelegate(IntPtr imagePointer, IntPtr imageChangedDelegatePtr);
		
		/// <summary>
		/// Takes only the image pointer, so it acts on the image's registered delegates together
		/// rather than one at a time. After it returns, the managed delegates behind those pointers
		/// are the only ones the caller still needs to drop.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_ReleaseImageBufferDelegates(IntPtr imagePointer);
		#endregion
		
		/// <summary>
		/// Callback shape handed to IX_WrkrInit. The marshaller turns the delegate into a function
		/// pointer for that call only, so if native code keeps the pointer, the managed delegate
		/// has to stay referenced elsewhere or it may be collected. Its bool return goes back as a
		/// 4-byte Win32 BOOL by default.
		/// </summary>
		internal delegate bool DesignRunProc(int dwID);
		
		/// <summary>
		/// Unlike the IntPtr registrations above, this one takes the delegate type itself, so the
		/// marshaller creates the function pointer. Once the call returns, only the caller's own
		/// reference keeps the delegate alive.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_RegisterViewDelegate(IntPtr imagePointer, ImageXView.ImageXViewEventsDelegate eventDelegate);
		
		/// <summary>
		/// Keyed to an image pointer rather than a view; IX_SetImageAutoInvalidate further down is
		/// the per-image flag next to it.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_InvalidateImageBuffer(IntPtr imagePointer);
		
		/// <summary>
		/// Progress settings are addressed through the workspace pointer rather than through an
		/// image. Processors have their own progress calls, keyed by processor id, further down.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetProgressEnabled(IntPtr workspacePointer, out bool enabled);
		
		/// <summary>
		/// Plain bool parameters in these imports marshal as 4-byte Win32 BOOL values by default,
		/// so the native side sees 1 for true and 0 for false.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_SetProgressEnabled(IntPtr workspacePointer, bool enabled);
		
		/// <summary>
		/// The percent is a bare int in both directions. No managed code here clamps it, so any
		/// range is up to the native side.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetProgressPercent(IntPtr workspacePointer, out int percent);
		
		/// <summary>
		/// Writes the percent through the workspace, pairing with the getter above on the same
		/// pointer.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_SetProgressPercent(IntPtr workspacePointer, int percent);
		
		/// <summary>
		/// Image status enabling also hangs off the workspace, not off an individual image, like
		/// the progress pair above.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetImageStatusEnabled(IntPtr workspacePointer, out bool enabled);
		
		/// <summary>
		/// The bool marshals as a 4-byte BOOL, matching the out bool of the getter above.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_SetImageStatusEnabled(IntPtr workspacePointer, bool enabled);
		
		/// <summary>
		/// Width and height come from separate native calls. IX_GetImageDimensions below returns
		/// both in one call.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetImageWidth(IntPtr imagePointer, out int width);
		
		/// <summary>
		/// Returns the height through an out int; the Result carries the status separately.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetImageHeight(IntPtr imagePointer, out int height);

		/// <summary>
		/// Fetches both sizes in one native transition instead of the two that IX_GetImageWidth and
		/// IX_GetImageHeight take.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl)]
		internal static extern Result IX_GetImageDimensions(IntPtr imagePointer, out int width, out int height);

		/// <summary>
		/// Bits per pixel comes back as an int. Together with width and stride, it is what callers
		/// need to interpret the raw pixel memory of the image.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetImageBitsPerPixel(IntPtr imagePointer, out int bitsPerPixel);
		
		/// <summary>
		/// Stride comes separately from width and bits per pixel, so code walking pixel rows should
		/// step by the stride rather than by width times bytes per pixel. For example, a 101-pixel
		/// row at 24 bits per pixel has 303 bytes of pixels, while a buffer padded to 4-byte rows
		/// uses 304.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetImageStride(IntPtr imagePointer, out int stride);
		
		/// <summary>
		/// Passed by ref, so the caller's struct goes in and the native side can fill it in place.
		/// Its managed layout must match the native one field for field.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetImageDescription(IntPtr imagePointer, ref ImageXDataStructure imageDescriptor);
		
		/// <summary>
		/// Returns a size as a 32-bit int, so the value it can report is limited to int.MaxValue.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetImageFileSize(IntPtr imagePointer, out int fileSize);
		
		/// <summary>
		/// Auto-invalidate is a per-image flag, read and written through the image pointer like
		/// undo below.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetImageAutoInvalidate(IntPtr imagePointer, out bool autoInvalidate);
		
		/// <summary>
		/// The flag marshals as a 4-byte BOOL.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_SetImageAutoInvalidate(IntPtr imagePointer, bool autoInvalidate);
		
		/// <summary>
		/// The undo switch is per image pointer; IX_Undo below acts on the same pointer.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetUndoEnabled(IntPtr imagePointer, out bool undoEnabled);
		
		/// <summary>
		/// Turning undo on or off takes only the image pointer and a flag; no depth or size is
		/// passed.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_SetUndoEnabled(IntPtr imagePointer, bool undoEnabled);
		
		/// <summary>
		/// Takes only the image pointer, with no count or step argument. Each call is a single
		/// request, and whether anything can be undone is reported through the Result.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Undo(IntPtr imagePointer);
		
		/// <summary>
		/// Colors here travel as plain ints. Any conversion to or from System.Drawing.Color, for
		/// example with ColorTranslator, is left to callers.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetPaletteColor(IntPtr imagePointer, int nPalIndex, out int win32Color);
		
		/// <summary>
		/// Writes one palette slot by index. No managed code checks nPalIndex against
		/// IX_GetNumberPaletteEntries before the call.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_SetPaletteColor(IntPtr imagePointer, int nPalIndex, int win32Color);
		
		/// <summary>
		/// The entry count is the number of palette slots the two palette calls above can address.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetNumberPaletteEntries(IntPtr imagePointer, out int numEntries);

		/// <summary>
		/// CharSet.Ansi converts the comment to the system ANSI code page for the call, so
		/// characters that code page cannot represent are replaced during conversion. The read side
		/// below returns an IntPtr instead.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl, CharSet = CharSet.Ansi) ]
		internal static extern Result IX_JpegCmtAdd(IntPtr imagePointer, int nCommentNbr, String pszData);

		/// <summary>
		/// Reports how many comments the image holds, which bounds the comment numbers passed to
		/// the get and delete calls.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetJpgCmtCount(IntPtr imagePointer, out int pCount);
		
		/// <summary>
		/// The comment comes back as a raw pointer, so CharSet.Unicode has no effect on it. Turning
		/// it into a string, and releasing whatever native memory backs it, is left to the caller.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Unicode) ]
		internal static extern Result IX_GetJpegCmt(IntPtr imagePointer, int nCommentNbr, out IntPtr pbstrData);
		
		/// <summary>
		/// Deletes by comment number, so numbers the caller has cached from earlier reads may refer
		/// to different comments afterwards.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_JpegCmtDelete(IntPtr imagePointer, int nCommentNbr);
		
		/// <summary>
		/// The getter uses out and the setter below uses ref. A get therefore ignores the struct's
		/// prior contents, while a set sends the caller's whole struct.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetResolution(IntPtr imagePointer, out ResolutionData resolution);
		
		/// <summary>
		/// The whole ResolutionData struct is sent, so fields the caller did not mean to change
		/// must hold current values, for example those just read with IX_GetResolution.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_SetResolution(IntPtr imagePointer, ref ResolutionData resolution);

		#region Image I/O
		/// <summary>
		/// The file name is marshalled as a null-terminated UTF-16 copy that lives only for the
		/// call. pageNumber is passed unchanged, so page numbering is whatever the native side
		/// uses.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
		internal static extern Result IX_LoadFile(IntPtr imagePointer, String filename, int pageNumber);
		
		/// <summary>
		/// Every option struct goes by ref, one per format family, so all of them must be supplied
		/// on every call even when the file is of a single format. C# does not allow null for a ref
		/// struct. The native side can also write back into any of them. The parameter order is the
		/// contract, so adding or reordering a struct means changing both sides together.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Unicode) ]
		internal static extern Result IX_LoadFileWithOptions(IntPtr imagePointer, 
																												String filename,
																												int nPageNumber,
																												ref InternetOptionsData internetOptions,
																												ref LoadOptionsData loadOptions,
																												ref LoadOptionsJpegData jpegOptions,
																												ref LoadOptionsMetafileData metafileOptions,
																												ref LoadOptionsPdfData pdfOptions,
																												ref LoadOptionsPicData picOptions,
																												ref LoadOptionsRawData rawOptions,
																												ref LoadOptionsTiffData tiffOptions,
																												ref LoadOptionsJbig2Data jbig2Options,
																												ref LoadOptionsCadData cadOptions,
																												ref LoadOptionsJpegXRData jpegXROptions,
																												ref LoadOptionsCameraRawData cameraRawOptions
																												);

		/// <summary>
		/// The DIB handle passes through as an IntPtr and method as a bare int; IX_GetDib takes the
		/// same kind of int on the way out.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_LoadHDib(IntPtr imagePointer, IntPtr hdib, int method);
		
		/// <summary>
		/// Bitmap and palette handles pass through as IntPtr values, so marshalling neither copies
		/// nor frees the GDI objects they name.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_LoadHBitmap(IntPtr imagePointer, IntPtr hbitmap, IntPtr hPalette);
		
		/// <summary>
		/// Same handle pair as IX_LoadHBitmap, reaching a different native entry point.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_SetHBitmap(IntPtr imagePointer, IntPtr hbitmap, IntPtr hPalette);

		/// <summary>
		/// [In, Out] on a byte array pins it for the call, so native code reads the caller's bytes
		/// directly, without a copy. length is passed separately and the marshaller does not check
		/// it against buffer.Length, so it must not exceed the array size.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern Result IX_LoadBuffer(IntPtr imagePointer, [In, Out] Byte[] buffer, int length, int pageNumber);
		
		/// <summary>
		/// Mirrors IX_LoadFileWithOptions for an in-memory source; the only difference in its
		/// option list is that it has no internet options struct. The array is pinned for the call,
		/// with an explicit length as in IX_LoadBuffer.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_LoadBufferWithOptions(IntPtr imagePointer,
																													[In, Out] Byte[] buffer,
																													int length,
																													int pageNumber,
																													ref LoadOptionsData loadOptions,
																													ref LoadOptionsJpegData jpegOptions,
																													ref LoadOptionsMetafileData metafileOptions,
																													ref LoadOptionsPdfData pdfOptions,
																													ref LoadOptionsPicData picOptions,
																													ref LoadOptionsRawData rawOptions,
																													ref LoadOptionsTiffData tiffOptions,
																													ref LoadOptionsJbig2Data jbig2Options,
																													ref LoadOptionsCadData cadOptions,
																													ref LoadOptionsJpegXRData jpegXROptions,
																													ref LoadOptionsCameraRawData cameraRawOptions
																												);
		
		/// <summary>
		/// Takes no buffer or file name, only the image and a page. IX_WriteCallbackData is the
		/// call in this class that supplies bytes for the same image pointer.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_LoadFromCallback(IntPtr imagePointer,
																									int pageNumber);
		
		/// <summary>
		/// The option structs follow the same order as in the buffer loader, again without internet
		/// options, so one set of structs can serve both calls.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_LoadFromCallbackWithOptions(IntPtr imagePointer,
																									int pageNumber,
																									ref LoadOptionsData loadOptions,
																									ref LoadOptionsJpegData jpegOptions,
																									ref LoadOptionsMetafileData metafileOptions,
																									ref LoadOptionsPdfData pdfOptions,
																									ref LoadOptionsPicData picOptions,
																									ref LoadOptionsRawData rawOptions,
																									ref LoadOptionsTiffData tiffOptions,
																									ref LoadOptionsJbig2Data jbig2Options,
																									ref LoadOptionsCadData cadOptions,
																									ref LoadOptionsJpegXRData jpegXROptions,
																									ref LoadOptionsCameraRawData cameraRawOptions
																									);

		/// <summary>
		/// The array is pinned for the call, and length must not exceed its size. The image pointer
		/// ties these bytes to the callback-driven load started on that same image.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern Result IX_WriteCallbackData(IntPtr imagePointer,
																									[In, Out] Byte[] buffer,
																									int length
																									);

		/// <summary>
		/// Takes raw pixels by pointer, followed by Height, Width, Stride and BitDepth in that
		/// order, height before width. Swapping the two compiles but describes a different shape.
		/// The pixel memory behind pPixels is not pinned or copied by the marshaller, so it must
		/// stay valid for the call. The palette is copied in as an int array with its own
		/// colorCount; an 8-bit image with a full palette, for example, passes 256.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_LoadBitmap( IntPtr imagePointer,
													IntPtr pPixels,
													int Height,
													int Width,
													int Stride,
													int BitDepth,
													[In] int[] palette,
													int colorCount);

		/// <summary>
		/// Takes only the image pointer, so it targets whatever the native side is doing for that
		/// image.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl) ]
		internal static extern Result IX_Cancel(IntPtr imagePointer);

		/// <summary>
		/// Opens a CAD file with internet, general load and CAD options, all by ref. The plain
		/// IX_CadOpen below passes just the name.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Unicode) ]
		internal static extern Result IX_CadOpenWithOptions(IntPtr imagePointer, 
															String filename,
															ref InternetOptionsData internetOptions,
															ref LoadOptionsData loadOptions,
															ref LoadOptionsCadData cadOptions);
		
		/// <summary>
		/// The name is marshalled as UTF-16 for the call. View and close below continue on the same
		/// image pointer.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
		internal static extern Result IX_CadOpen(IntPtr imagePointer, 
												String filename);
		
		/// <summary>
		/// Renders from an image that a CAD open call has been given, using load and CAD options by
		/// ref.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_CadViewWithOptions(IntPtr imagePointer, 
															ref LoadOptionsData loadOptions, 
															ref LoadOptionsCadData cadOptions);
		
		/// <summary>
		/// The option-free view call, taking only the image pointer.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_CadView(IntPtr imagePointer);
		
		/// <summary>
		/// Ends the CAD sequence for this image pointer. Open, view and close all key off the same
		/// pointer.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_CadClose(IntPtr imagePointer);
		
		/// <summary>
		/// Even the plain save takes an annotations struct by ref, so callers always need one to
		/// pass.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl,CharSet=CharSet.Unicode) ]
		internal static extern Result IX_SaveFile(IntPtr imagePointer,
																							String filename,
																							ref SaveOptionsAnnotationsData annotationOptions);		
		
		/// <summary>
		/// Takes twenty option structs after the name, all by ref, so every format's struct must
		/// exist for each save. The positional order, ending with the BMP options, must match the
		/// native signature exactly.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl,CharSet=CharSet.Unicode) ]
		internal static extern Result IX_SaveFileWithOptions(IntPtr imagePointer, 
																													String filename,
																													ref InternetOptionsData internetOptions,
																													ref SaveOptionsData saveOptions,
																													ref SaveOptionsAnnotationsData annotationOptions,
																													ref SaveOptionsExifData exifOptions,
																													ref SaveOptionsGifData gifOptions,
																													ref SaveOptionsJlsData jlsOptions,
																													ref SaveOptionsJp2Data jp2Options,
																													ref SaveOptionsJpegData jpegOptions,
																													ref SaveOptionsLjpData ljpOptions,
																													ref SaveOptionsPdfData pdfOptions,
																													ref SaveOptionsPngData pngOptions,
																													ref SaveOptionsTiffData tiffOptions,
																													ref SaveOptionsWsqData wsqOptions,
																													ref SaveOptionsJbig2Data jbig2Options,
																													ref SaveOptionsPicData picOptions,
																													ref SaveOptionsDcxData dcxOptions,
																													ref SaveOptionsIconData iconOptions,
																													ref SaveOptionsJpegXRData jpegXROptions,
																													ref SaveOptionsModcaData modcaOptions,
																													ref SaveOptionsBmpData BmpOptions
																												);
		
		/// <summary>
		/// The DIB comes back as a raw IntPtr, so nothing releases it automatically. IX_DisposeHDIB
		/// in this class takes the same kind of handle.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetDib(IntPtr imagePointer, out IntPtr hDib, int method);
		
		/// <summary>
		/// The bitmap handle comes back as a raw IntPtr. IX_DisposeGDIResource is the call here
		/// that takes a GDI object of this kind.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetHBitmap(IntPtr imagePointer, out IntPtr hBitmap, bool bRelease);
		
		/// <summary>
		/// Takes any GDI object handle as IntPtr. Passing the same handle twice is not guarded
		/// against on the managed side.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_DisposeGDIResource(IntPtr gdiObject);
		
		/// <summary>
		/// Counterpart for DIB handles such as the one IX_GetDib returns.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_DisposeHDIB(IntPtr hDib);

		#region Pages and CAD Data

		/// <summary>
		/// Asks about a file's page through the workspace pointer, without an image buffer. The
		/// ImageXDataStructure and LoadOptionsData are filled in place, and CAD data comes back
		/// through the SafeCadHandle reference.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
		internal static extern Result IX_QueryFile(IntPtr workspacePointer, String filename, int pageNumber, ref ImageXDataStructure imageXData, ref LoadOptionsData loadOptions, ref SafeCadHandle CadData);
		
		/// <summary>
		/// Counts pages for an image pointer, while IX_NumPages below counts them for a file named
		/// directly, through the workspace.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetPages(IntPtr imagePointer, out int pageCount);
		
		/// <summary>
		/// The name is marshalled as UTF-16 and the count comes back through an out int.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
		internal static extern Result IX_NumPages(IntPtr workspacePointer, String filename, out int pageCount);
		
		/// <summary>
		/// Like IX_QueryFile, but the data comes from a pinned byte array, with nBufferSize given
		/// separately rather than taken from the array.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_QueryBufferPtr(IntPtr workspacePointer,
															[In, Out] Byte[] bufferPointer,
															int nBufferSize,
															int pageNumber,
															ref ImageXDataStructure imageXData,
															ref LoadOptionsData loadOptions,
															ref SafeCadHandle CadData);
		
		/// <summary>
		/// The ReliabilityContract tells the runtime that a failure here leaves state uncorrupted,
		/// which allows the call inside constrained execution regions such as SafeHandle release
		/// code. Its bool return marshals from a 4-byte BOOL.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		[ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
		internal static extern bool IX_CloseCadData(IntPtr cadData);
		
		/// <summary>
		/// Returns void, so there is no status to check; the layout index is sent as a bare int.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void IX_SetCadLayoutToRender(IntPtr cadData, int newVal);
		
		/// <summary>
		/// All five values come back through out ints in one call. Because they share a type,
		/// passing them in the wrong order still compiles, so call sites must match these
		/// positions.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void IX_QueryCadFormat(IntPtr cadData,
																										out int CadFileType,
																										out int CadVersion,
																										out int CadLayersCount,
																										out int CadLayoutCount,
																										out int CadCurrentLayout);
		
		/// <summary>
		/// The name and description are BSTR outputs. The marshaller builds .NET strings from them
		/// and frees the native BSTRs with SysFreeString, so the native side must allocate them as
		/// BSTRs. The five flags marshal as 4-byte BOOLs.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Unicode) ]
		internal static extern void IX_QueryCadLayer( IntPtr cadData,
													int LayerIndex,
													[MarshalAs(UnmanagedType.BStr)] out String LayerName,
													[MarshalAs(UnmanagedType.BStr)] out String LayerDescription,
													out bool Frozen,
													out bool InUse,
													out bool Locked,
													out bool Plottable,
													out bool On);
		
		/// <summary>
		/// Width and Height are doubles here, unlike the int sizes elsewhere, and CadUnits comes
		/// back with them. The layout name is a BSTR output, handled as in IX_QueryCadLayer.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Unicode) ]
		internal static extern void IX_QueryCadLayout(IntPtr cadData,
													int LayoutIndex,
													[MarshalAs(UnmanagedType.BStr)] out String LayoutName,
													out double Width,
													out double Height,
													out int CadUnits);
		
		/// <summary>
		/// All seven inputs are ints (counts, current indexes, version, file type, units), so a
		/// positional slip compiles silently. The new object comes back through the SafeCadHandle
		/// reference.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_NewCadObject(int numLayers,
															int numLayouts,
															int currentLayout,
															int currentLayer,
															int cadVersion,
															int cadFileType,
															int cadUnits,
															ref SafeCadHandle cadData);
		
		/// <summary>
		/// For a BStr input the marshaller allocates a BSTR copy of the string for the call and
		/// frees it afterwards, so the native side may not keep that pointer.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Unicode) ]
		internal static extern void IX_SetCadLayout(IntPtr cadData,
													int LayoutIndex,
													[MarshalAs(UnmanagedType.BStr)] String LayoutName,
													double Width,
													double Height);
		
		/// <summary>
		/// The two strings are temporary BSTR copies, as in IX_SetCadLayout, and the five flags are
		/// 4-byte BOOLs in the same order that IX_QueryCadLayer returns them.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Unicode) ]
		internal static extern void IX_SetCadLayer(IntPtr cadData,
													int LayerIndex,
													[MarshalAs(UnmanagedType.BStr)] String LayerName,
													[MarshalAs(UnmanagedType.BStr)] String LayerDescription,
													bool Frozen,
													bool InUse,
													bool Locked,
													bool Plottable,
													bool On);
		
		#endregion
		
		#endregion

		#region Events
		
		/// <summary>
		/// Reads an event handle into an EventData struct. IX_ReleaseEvent then takes the same
		/// handle, so the data is read before the release.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl) ]
		internal static extern Result IX_GetEventData(IntPtr hIxEvent, out EventData ixEventData);
		
		/// <summary>
		/// Takes the same event handle passed to IX_GetEventData.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl) ]
		internal static extern Result IX_ReleaseEvent(IntPtr hIxEvent);		
		
		#endregion
		#region ImagXpress
		/// <summary>
		/// Creates the native object and returns it through an out IntPtr; PS_Destroy takes that
		/// same pointer.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result PS_Initialize(out IntPtr ImagXpressPointer, IntPtr pegLicensePointer, bool bAllocateBuffer);
		
		/// <summary>
		/// Creates a view-side object from a workspace pointer and returns it through an out
		/// IntPtr, the kind of pointer the PS_ view calls take.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_ViewInitialize(out IntPtr ImagXpressPointer, IntPtr workspacePointer, bool bAllocateBuffer);
		
		/// <summary>
		/// Void return: the ambient mode flag is sent as a BOOL and no status comes back.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_InitAmbientUserMode(IntPtr viewPointer, bool bAmbientUserMode);
		
		/// <summary>
		/// Another void setter on the view pointer, so nothing reports whether the flag took
		/// effect.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetAutoClose(IntPtr viewPointer, bool autoClose);

		/// <summary>
		/// Tears down the object PS_Initialize produced. After this the pointer must not be passed
		/// anywhere else.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result PS_Destroy(IntPtr ImagXpressPointer);

		/// <summary>
		/// forceDestroy is a BOOL. This call returns nothing, unlike PS_Destroy.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_DestroyWindow(IntPtr ImagXpressPointer, bool forceDestroy);
		
		/// <summary>
		/// Attaches a window handle. PS_HWnd below returns a handle for the same object as an
		/// IntPtr.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern Result PS_SetWindow(IntPtr ImagXpressPointer, IntPtr windowHandle);
		
		/// <summary>
		/// Returns the handle directly, with no Result, so an IntPtr.Zero result is the only
		/// visible sign of absence.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern IntPtr PS_HWnd(IntPtr ImagXpressPointer);
		
		/// <summary>
		/// Views refer to image buffers by the integer id from IX_CreateImageBuffer, not by the
		/// image pointer.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result PS_SetViewBufferID(IntPtr ImagXpressPointer, int viewImageId);
		
		/// <summary>
		/// Returns the id itself rather than a Result.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern int PS_GetViewBufferID(IntPtr ImagXpressPointer);
		
		/// <summary>
		/// Sets a second buffer id on the same object, separate from the view buffer id above; it
		/// returns void.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetProcessBufferID(IntPtr ImagXpressPointer, int imageId);
		
		/// <summary>
		/// Reads back the id set by PS_SetProcessBufferID.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern int PS_GetProcessBufferID(IntPtr ImagXpressPointer);
		#endregion

		#region View

		/// <summary>
		/// Both rectangles go by ref as System.Drawing.Rectangle, so native code receives four ints
		/// in the order X, Y, Width, Height. A rectangle at 10,20 sized 100 by 50 arrives as 10,
		/// 20, 100, 50, not as right and bottom edges.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result PS_DrawdotNet(IntPtr viewPointer, IntPtr paintDC, ref Rectangle boundingRectPointer, ref Rectangle updateRectPointer, bool paintBackground);
		
		/// <summary>
		/// Both scroll structs go by ref, so native code can update the caller's copies in place.
		/// The int return is separate from those updates.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern int PS_ResizeForDraw(IntPtr viewPointer, IntPtr hWnd, ref ScrollPropertiesStructure verticalScrollProperties, ref ScrollPropertiesStructure horiztonalScrollProperties);
		
		/// <summary>
		/// Enum values cross as their underlying integer. The marshaller does not check that a
		/// returned number matches a declared RefreshMode member.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern RefreshMode PS_GetViewRefresh(IntPtr viewPointer);
		
		/// <summary>
		/// The enum is passed as its integer value, so any cast integer is sent unchanged.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetViewRefresh(IntPtr viewPointer, RefreshMode value);
		
		/// <summary>
		/// The auto-size mode crosses as a 16-bit short in both directions, not as an enum, so
		/// callers cast to and from whatever enum they use.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern short PS_GetAutoSize(IntPtr viewPointer);
		
		/// <summary>
		/// Takes the same short that PS_GetAutoSize returns, and reports status through a Result.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result PS_SetAutoSize(IntPtr viewPointer, short eAutoSize);
		
		/// <summary>
		/// The zoom factor is a double returned directly.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern double PS_GetZoomFactor(IntPtr viewPointer);
		
		/// <summary>
		/// Unlike most view setters, this one returns a Result, so a rejected zoom value can be
		/// detected.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result PS_SetZoomFactor(IntPtr viewPointer, double zoomFactor);
		
		/// <summary>
		/// Scroll bar mode is a short, like auto-size; the setter further down takes the same type.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern short PS_GetScrollBars(IntPtr viewPointer);

		/// <summary>
		/// Forwards a raw window message. WParam and LParam are IntPtr, so they keep pointer width
		/// in both 32-bit and 64-bit processes, while Msg and the result stay 32-bit.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl)]
		internal static extern Int32 PS_HandleWindowMsg(
			IntPtr viewPointer, 
			IntPtr hWnd, 
			Int32 Msg, 
			IntPtr WParam, 
			IntPtr LParam);

		/// <summary>
		/// Same message shape as PS_HandleWindowMsg, sent to a separate native entry point for
		/// accelerator keys.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl)]
		internal static extern Int32 PS_HandleAccelerator(
			IntPtr viewPointer, 
			IntPtr hWnd, 
			Int32 Msg, 
			IntPtr WParam, 
			IntPtr LParam);

		/// <summary>
		/// Pairs with PS_GetScrollBars and returns a Result.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result PS_SetScrollBars(IntPtr viewPointer, short scrollBars);
		
		/// <summary>
		/// BOOL return marshalled to bool; PS_SetScrollBarsResetEnabled writes the same flag.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool PS_GetScrollBarsResetEnabled(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetScrollBarsResetEnabled(IntPtr viewPointer, bool enabled);
		
		/// <summary>
		/// Scroll positions are ints read directly; the matching setters return void.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern int PS_GetScrollX(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetScrollX(IntPtr viewPointer, int scrollX);
		
		/// <summary>
		/// Vertical counterpart of PS_GetScrollX.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern int PS_GetScrollY(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetScrollY(IntPtr viewPointer, int scrollY);
		
		/// <summary>
		/// Horizontal and vertical small and large changes are four separate get and set pairs,
		/// told apart by their H and V suffixes.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern int PS_GetScrollBarSmallChangeH(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetScrollBarSmallChangeH(IntPtr viewPointer, int smallChange);
		
		/// <summary>
		/// Horizontal large change, read as an int.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern int PS_GetScrollBarLargeChangeH(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetScrollBarLargeChangeH(IntPtr viewPointer, int largeChange);
		
		/// <summary>
		/// Vertical small change, read as an int.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern int PS_GetScrollBarSmallChangeV(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetScrollBarSmallChangeV(IntPtr viewPointer, int smallChange);
		
		/// <summary>
		/// Vertical large change, read as an int. Its setter follows.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern int PS_GetScrollBarLargeChangeV(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetScrollBarLargeChangeV(IntPtr viewPointer, int largeChange);		

		/// <summary>
		/// The scroll properties go by ref, so the caller's struct is both sent and possibly
		/// updated.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_UpdateVerticalScrollProperties(IntPtr viewPointer, ref ScrollPropertiesStructure scrollProps);
		
		/// <summary>
		/// Horizontal twin of the call above, with the same ref struct contract.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_UpdateHorizontalScrollProperties(IntPtr viewPointer, ref ScrollPropertiesStructure scrollProps);
		
		/// <summary>
		/// Brightness and contrast travel as shorts, so values outside -32768 to 32767 cannot be
		/// expressed.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern short PS_GetViewBrightness(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetViewBrightness(IntPtr viewPointer, short brightness);
		
		/// <summary>
		/// Contrast uses the same short encoding as brightness.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern short PS_GetViewContrast(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetViewContrast(IntPtr viewPointer, short contrast);
		
		/// <summary>
		/// Dithered, antialias and progressive are each a BOOL getter with a void setter on the
		/// view pointer.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool PS_GetViewDithered(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetViewDithered(IntPtr viewPointer, bool dithered);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool PS_GetViewAntialias(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetViewAntialias(IntPtr viewPointer, bool antialias);
		
		/// <summary>
		/// Progressive display is read as a BOOL, like the two flags above.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool PS_GetViewProgressive(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetViewProgressive(IntPtr viewPointer, bool progressive);

		/// <summary>
		/// Aspect X and Y are separate ints, so a ratio such as 4:3 is set as two calls, 4 and 3.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern int PS_GetAspectX(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetAspectX(IntPtr viewPointer, int aspectX);
		
		/// <summary>
		/// Vertical half of the aspect pair.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern int PS_GetAspectY(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetAspectY(IntPtr viewPointer, int aspectY);

		/// <summary>
		/// Smoothing flag, read as a BOOL; its setter is below.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern bool PS_GetViewSmoothing(IntPtr viewPointer);

		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern void PS_SetViewSmoothing(IntPtr viewPointer, bool smoothing);
		
		/// <summary>
		/// The fit mode is a ZoomToFitType passed as its integer value. The call returns nothing.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_ZoomToFit(IntPtr viewPointer, ZoomToFitType zoomType);
		
		/// <summary>
		/// Minimum and maximum widths and heights are four separate int pairs on the view pointer.
		/// Nothing managed keeps a minimum from exceeding its maximum.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern int PS_GetMinWidth(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetMinWidth(IntPtr viewPointer, int minWidth);
		
		/// <summary>
		/// Maximum width, read as an int.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern int PS_GetMaxWidth(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetMaxWidth(IntPtr viewPointer, int maxWidth);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern int PS_GetMinHeight(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetMinHeight(IntPtr viewPointer, int minHeight);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern int PS_GetMaxHeight(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetMaxHeight(IntPtr viewPointer, int maxHeight);
		
		/// <summary>
		/// Alignments and border type are shorts, like the other mode-style view properties.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern short PS_GetAlignH(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetAlignH(IntPtr viewPointer, short alignH);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern short PS_GetAlignV(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetAlignV(IntPtr viewPointer, short alignV);
		
		/// <summary>
		/// Border type, read as a short.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern short PS_GetBorderType(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetBorderType(IntPtr viewPointer, short borderType);

		/// <summary>
		/// Boolean is the same type as bool, so this marshals as a 4-byte BOOL like the others.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_SetContextMenuEnabled(IntPtr viewPointer, Boolean bEnabled);

		/// <summary>
		/// Open and close are void calls on the view pointer, with no status returned.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void IX_ContextMenuOpen(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern void IX_ContextMenuClose(IntPtr viewPointer);
		
		/// <summary>
		/// Takes both a view pointer and an image id, so the info shown comes from the buffer id
		/// passed, not necessarily from the view's current buffer.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern void PS_ShowImageInfo(IntPtr viewPointer, int imageId);
		
		/// <summary>
		/// Toolbar requirement flag, read as a BOOL.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool PS_GetRequireToolbar(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetRequireToolbar(IntPtr viewPointer, bool newVal);

		/// <summary>
		/// Returns the toolbar's window handle directly as an IntPtr.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr PS_ToolbarHwnd(IntPtr viewPointer);
		
		/// <summary>
		/// Enabled and visible are separate flags, each with its own getter and setter.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern bool PS_GetToolbarEnabled(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern void PS_SetToolbarEnabled(IntPtr viewPointer, bool bEnable);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern bool PS_GetToolbarVisible(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern void PS_SetToolbarVisible(IntPtr viewPointer, bool bVisible);

		/// <summary>
		/// Large and small icon flags are separate BOOL pairs; nothing managed keeps them
		/// exclusive.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool PS_GetToolbarLargeIcons(IntPtr viewPointer);

		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetToolbarLargeIcons(IntPtr viewPointer, bool newVal);

		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool PS_GetToolbarSmallIcons(IntPtr viewPointer);

		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetToolbarSmallIcons(IntPtr viewPointer, bool newVal);

		/// <summary>
		/// Toolbar height and width are plain ints on the view pointer.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern int PS_GetToolbarHeight(IntPtr viewPointer);

		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetToolbarHeight(IntPtr viewPointer, int newVal);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern int PS_GetToolbarWidth(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetToolbarWidth(IntPtr viewPointer, int newVal);
		
		/// <summary>
		/// Per-tool calls take a Tool enum value plus the view, so each tool's enabled, visible and
		/// tooltip state is addressed individually.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_ToolbarSetToolEnabled(IntPtr viewPointer, Tool tool, bool bVal);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool PS_ToolbarGetToolEnabled(IntPtr viewPointer, Tool tool);
		
		/// <summary>
		/// The tip text goes in as a temporary BSTR copy that the marshaller frees after the call.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Unicode) ]
		internal static extern void PS_ToolbarSetToolTip(IntPtr viewPointer,
															Tool tool,
															[MarshalAs(UnmanagedType.BStr)] String strTipText);

		/// <summary>
		/// Unlike the setter, the tip text comes back as a raw pointer. CharSet has no effect on an
		/// IntPtr, and converting and freeing the text is left to the caller.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
		internal static extern void PS_ToolbarGetToolTip(IntPtr viewPointer, Tool tool, out IntPtr pbstrTipText);
		
		/// <summary>
		/// Deletes one tool by its enum value; it returns void.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_ToolbarDeleteTool(IntPtr viewPointer, Tool tool);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_ToolbarSetToolVisible(IntPtr viewPointer, Tool tool, bool bVal);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool PS_ToolbarGetToolVisible(IntPtr viewPointer, Tool tool);

		/// <summary>
		/// Returns the active tool directly as a Tool value, unchecked against the enum's members.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Tool PS_GetToolActive(IntPtr viewPointer);

		/// <summary>
		/// [In] on value-type arguments only restates the default direction. The tool is looked up
		/// by a mouse-button and shift-state pair of shorts.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Tool PS_GetTool(IntPtr viewPointer, [In] short nMouse, [In] short nShift);
		
		/// <summary>
		/// Binds a tool to the same mouse and shift pair that PS_GetTool reads.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetTool(IntPtr viewPointer, Tool tool, [In] short nMouse, [In] short nShift);
		
		/// <summary>
		/// Attributes are read as plain ints whatever their meaning. PS_ToolIsAttributeSupported
		/// below tells whether a given tool and attribute pair applies.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern int PS_GetToolAttribute(IntPtr viewPointer, Tool tool, ToolAttribute attribute);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetToolAttribute(IntPtr viewPointer, Tool tool, ToolAttribute attribute, int nValue);

		/// <summary>
		/// Checks support for a tool and attribute pair before getting or setting it.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool PS_ToolIsAttributeSupported(IntPtr viewPointer, Tool tool, ToolAttribute attribute);
		
		/// <summary>
		/// The pixel color comes back as a plain int.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern int PS_GetPixelColor(IntPtr viewPointer);
		
		/// <summary>
		/// Two cursor positions are offered: PS_GetCursorPos and PS_GetDIBCursorPos below, each
		/// returning x and y through out ints.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result PS_GetCursorPos(IntPtr viewPointer, out int xPos, out int yPos);
		
		/// <summary>
		/// The DIB variant returns its own x and y pair through out ints, separate from the plain
		/// cursor position.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result PS_GetDIBCursorPos(IntPtr viewPointer, out int xDIBPos, out int yDIBPos);
		
		/// <summary>
		/// Translates one coordinate as a double, with TranslateType choosing the direction. Y has
		/// its own call below.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern double PS_TranslateX(IntPtr viewPointer, double fX, TranslateType Translation);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern double PS_TranslateY(IntPtr viewPointer, double fY, TranslateType Translation);
		
		/// <summary>
		/// Starts or ends a rubber band at a start point. PS_RubberbandUpdate moves its other
		/// corner, and the H, W, T and L getters read the result.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_Rubberband(IntPtr viewPointer, bool enabled, int startX, int startY, bool negate);
		
		/// <summary>
		/// Updates the moving point with plain ints and returns nothing.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_RubberbandUpdate(IntPtr viewPointer, int x, int y);
		
		/// <summary>
		/// Returns a DIB as a raw IntPtr that no managed code here frees.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern IntPtr PS_CopyRubberbandDIB(IntPtr viewPointer);
		
		/// <summary>
		/// Height, width, top and left come from four separate int getters, so reading them is four
		/// native calls.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern int PS_GetRubberbandH(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern int PS_GetRubberbandW(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern int PS_GetRubberbandT(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern int PS_GetRubberbandL(IntPtr viewPointer);

		/// <summary>
		/// Read through out Rectangle and written through ref Rectangle, with the X, Y, Width,
		/// Height layout described at PS_DrawdotNet.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_GetViewCropRectangle(IntPtr viewPointer, out Rectangle cropRectangle);
		
		/// <summary>
		/// The caller's rectangle is sent by ref, so the native side could also write back into it.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetViewCropRectangle(IntPtr viewPointer, ref Rectangle cropRectangle);
		
		/// <summary>
		/// Gray mode is returned as its enum integer, unchecked.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern GrayMode PS_GetViewGrayMode(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetViewGrayMode(IntPtr viewPointer, GrayMode newVal);
		
		/// <summary>
		/// Window width and center are doubles, each with its own setter.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern double PS_GetMEDWindowWidth(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetMEDWindowWidth(IntPtr viewPointer, double newVal);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern double PS_GetMEDWindowCenter(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetMEDWindowCenter(IntPtr viewPointer, double newVal);

		/// <summary>
		/// The LUT switch is a BOOL separate from the LUT contents set below.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool PS_GetMEDValuesOfInterestLUTEnabled(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetMEDValuesOfInterestLUTEnabled(IntPtr viewPointer, bool bEnabled);
		
		/// <summary>
		/// An object parameter marshals as a COM VARIANT by default, and ref makes it a pointer to
		/// one, so a managed array in varLUT reaches native code as a SAFEARRAY inside that
		/// VARIANT. nNumEntries, nFirstValueMapped and nNumBits travel beside it as plain ints.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetMEDValuesOfInterestLUT(IntPtr viewPointer,
																										ref Object varLUT,
																										int nNumEntries,
																										int nFirstValueMapped,
																										int nNumBits);
		
		/// <summary>
		/// Reads the LUT back into the caller's VARIANT reference. The three sizes come back
		/// through out ints rather than being taken from the array.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_GetMEDValuesOfInterestLUT(IntPtr viewPointer,
																										ref Object varLUT,
																										out int nNumEntries,
																										out int nFirstValueMapped,
																										out int nNumBits);
		
		/// <summary>
		/// Slope and intercept are separate doubles, each with a getter and setter.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern double PS_GetMEDRescaleSlope(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetMEDRescaleSlope(IntPtr viewPointer, double newVal);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern double PS_GetMEDRescaleIntercept(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetMEDRescaleIntercept(IntPtr viewPointer, double newVal);

		/// <summary>
		/// The modality LUT switch, a BOOL like the values-of-interest one.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool PS_GetMEDModalityLUTEnabled(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetMEDModalityLUTEnabled(IntPtr viewPointer, bool bEnabled);
		
		/// <summary>
		/// Same VARIANT and three-int layout as the values-of-interest getter above.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_GetMEDModalityLUT(IntPtr viewPointer,
																								ref Object varLUT,
																								out int nNumEntries,
																								out int nFirstValueMapped,
																								out int nNumBits);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetMEDModalityLUT(IntPtr viewPointer,
																								ref Object varLUT,
																								int nNumEntries,
																								int nFirstValueMapped,
																								int nNumBits);
		
		/// <summary>
		/// Photometric interpretation crosses as a short.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern short PS_GetMEDPhotometricInterpretation(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetMEDPhotometricInterpretation(IntPtr viewPointer, short newVal);

		/// <summary>
		/// Region creation, deletion and point adding are void calls on the view pointer: create,
		/// add points, then use or delete.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern void PS_RgnCreate(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern void PS_RgnDelete(IntPtr viewPointer);
		
		/// <summary>
		/// Adds one integer point to the view's current region.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern void PS_RgnAddPoint(IntPtr viewPointer, int x, int y);
		
		/// <summary>
		/// Sprite create, delete, move and paste follow the same void, view-pointer pattern.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern void PS_RgnCreateSprite(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern void PS_RgnDeleteSprite(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern void PS_RgnMoveSprite(IntPtr viewPointer, int x, int y);
		
		/// <summary>
		/// The paste position is given as two ints.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern void PS_RgnPasteSprite(IntPtr viewPointer, int nPasteX, int nPasteY);

		/// <summary>
		/// Capture takes no target, while the window variants below take a window handle and, in
		/// two of them, a rectangle given as x, y, width and height.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_Capture(IntPtr viewPointer);
		
		/// <summary>
		/// The rectangle is four plain ints, x, y, width, height, not a Rectangle struct.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_CaptureWindow(IntPtr viewPointer, IntPtr hWnd, int x, int y, int width, int height);

		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_CaptureWindowOpt(IntPtr viewPointer, IntPtr hWnd, int x, int y, int width, int height);

		/// <summary>
		/// Takes only the window handle, with no rectangle.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_CaptureWindowReq(IntPtr viewPointer, IntPtr hWnd);

		/// <summary>
		/// Returns an error code directly. bReset is a BOOL flag passed with the read.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern int PS_GetIXError(IntPtr viewPointer, bool bReset);
		
		/// <summary>
		/// Locks by handle and returns a pointer and its size through out parameters;
		/// IX_UnlockAndFreeBuffer takes that same handle.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_LockBuffer(IntPtr hBuffer, out IntPtr pBuffer, out int pnSize);

		/// <summary>
		/// Takes the handle, not the pointer returned by IX_LockBuffer, so callers must keep the
		/// original handle until this call.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern Result IX_UnlockAndFreeBuffer(IntPtr hBuffer);

		/// <summary>
		/// Printer banding flag, read as a BOOL; its setter is below.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool PS_GetPrinterBanding(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetPrinterBanding(IntPtr viewPointer, bool bPrinterBanding);
		
		/// <summary>
		/// The placement is four floats sent with a GraphicsUnit, which is a System.Drawing enum
		/// passed as its integer value. The device context is a raw IntPtr, and the last argument
		/// is a double.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result PS_PrintImage(IntPtr viewPointer, IntPtr hDC, float left, float top, float width, float height, GraphicsUnit units, PrintType printType, double thickingFactor);
		
		/// <summary>
		/// Update flag, read as a BOOL with a void setter.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool PS_GetUpdate(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetUpdate(IntPtr viewPointer, bool bUpdate);
		
		/// <summary>
		/// Palette type is returned as its enum integer, unchecked.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern PaletteType PS_GetPalette(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetPalette(IntPtr viewPointer, PaletteType ePalette);
		
		/// <summary>
		/// Reads one entry by a short index as an int color.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern int PS_GetPRGBColors(IntPtr viewPointer, short Index);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetPRGBColors(IntPtr viewPointer, [In] short Index, [In] int clrPRGBColors);		

		/// <summary>
		/// Returns a raw pointer with no CharSet, so the caller decides how to read the string. The
		/// setter below sends UTF-16.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern IntPtr PS_GetPFileName(IntPtr viewPointer);
		
		/// <summary>
		/// The palette file name is marshalled as a UTF-16 copy for the call.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Unicode) ]
		internal static extern void PS_SetPFileName(IntPtr viewPointer, String paletteFilename);

		/// <summary>
		/// Display mode crosses as a short.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern short PS_GetDisplayMode(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetDisplayMode(IntPtr viewPointer, short DisplayMode);

		/// <summary>
		/// Copy and paste are void calls on the view pointer, with no status returned.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_Copy(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern void PS_Paste(IntPtr viewPointer);
		
		/// <summary>
		/// Clipboard format is returned as its enum integer.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern ClipboardFormat PS_GetClipboardFormat(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetClipboardFormat(IntPtr viewPointer, ClipboardFormat format);
		#endregion

		#region Image Processes
		
		/// <summary>
		/// Destination comes first and source second. Both are IntPtr, so swapping them compiles.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_CopyImage(IntPtr destinationImagePointer, IntPtr sourceImagePointer);
		
		/// <summary>
		/// Builds an image from width, height, bits per pixel and an int color, with resolution by
		/// ref. bVirtual is a BOOL.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_CreateImage(IntPtr imagePointer,
																								int width,
																								int height,
																								int bitsPerPixel,
																								int clrColor,
																								ref ResolutionData resolution,
																								bool bVirtual);

		/// <summary>
		/// Takes a processor id next to the image pointer; brightness and contrast are plain ints
		/// here.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern Result IX_ApplyGrayscaleStandard(IntPtr imagePointer,
																				int ProcessorId,
																				int brightness,
																				int contrast);

		/// <summary>
		/// Each lookup table arrives as a LookupTableData struct, a VARIANT holding its entries and
		/// an explicit length. The length argument must therefore agree with the array inside the
		/// VARIANT.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_ApplyGrayscaleMedical(IntPtr imagePointer,
																							int ProcessorId,
																							ref MedicalData medical,
																							ref LookupTableData modalityLookupTable,
																							ref Object modalityTableArray,
																							int modalityLutArrayLength,
																							ref LookupTableData valuesOfInterestLookupTable,
																							ref Object valuesOfInterestTableArray,
																							int valuesOfInterestLutArrayLength
																						);
		
		/// <summary>
		/// Takes a device context handle and returns a BOOL.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool IX_IsPrinterHdc(IntPtr hdc);
		#endregion
		
		#region Export
		
		/// <summary>
		/// Back color is a plain int in both directions.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern int PS_GetBackColor(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetBackColor(IntPtr viewPointer, int clrBackColor);
		
		/// <summary>
		/// Preserve black and alpha blend are each a BOOL getter with a void setter.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool PS_GetViewPreserveBlack(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetViewPreserveBlack(IntPtr viewPointer, bool preserveBlack);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool PS_GetViewAlphaBlend(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetViewAlphaBlend(IntPtr viewPointer, bool alphaBlend);
		
		/// <summary>
		/// Events are enabled one at a time by EventId, on the view pointer.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool PS_GetEventEnabled(IntPtr viewPointer, EventId nEventID);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetEventEnabled(IntPtr viewPointer, EventId EventID, bool NewVal);
		
		/// <summary>
		/// Unlike most view getters, this one returns a Result and passes the flag through an out
		/// bool.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result PS_GetMouseWheelCapture(IntPtr viewPointer, out bool value);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result PS_SetMouseWheelCapture(IntPtr viewPointer, bool newValue);
		
		/// <summary>
		/// The cursor handle passes through as an IntPtr, so marshalling does not copy or take
		/// ownership of it.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetCustomMousePointer(IntPtr viewPointer, MousePointer mousePointer, IntPtr hCursor);
		
		/// <summary>
		/// Reports whether a MousePointer value is a built-in one, as a BOOL.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool PS_IsMousePointerBuiltin(IntPtr viewPointer, MousePointer mousePointer);
		
		/// <summary>
		/// keyData is a plain int, so key codes and modifier flags must already be combined into it
		/// by the caller.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool IX_IsNotateInEditModeAndIsInputKey(IntPtr viewPointer, int keyData);
		
		/// <summary>
		/// Menu calls address their targets by Menu and Tool, and items add a TopMenuID and
		/// SubMenuID pair.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool PS_MenuGetEnabled(IntPtr viewPointer, Menu Menu, Tool Tool);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_MenuSetEnabled(IntPtr viewPointer, Menu Menu, Tool Tool, bool bEnabled);
		
		/// <summary>
		/// The item text is a temporary BSTR copy. User1 and User2 are plain ints passed through
		/// with it.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Unicode) ]
		internal static extern void PS_MenuAddItem(IntPtr viewPointer,
													Menu Menu,
													Tool Tool,
													int TopMenuID,
													int SubMenuID,
													[MarshalAs(UnmanagedType.BStr)] String MenuText,
													int User1,
													int User2);
		
		/// <summary>
		/// Returns a BOOL, so a missing item can be detected from the result.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool PS_MenuDeleteItem(IntPtr viewPointer,
													Menu Menu,
													Tool Tool,
													int TopMenuID,
													int SubMenuID);
		
		/// <summary>
		/// Changes text through a BSTR copy and returns a BOOL, like the delete call.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Unicode) ]
		internal static extern bool PS_MenuChangeItem(IntPtr viewPointer,
													Menu Menu,
													Tool Tool,
													int TopMenuID,
													int SubMenuID,
													[MarshalAs(UnmanagedType.BStr)] String MenuText);
		
		/// <summary>
		/// The item text comes back as a BSTR that the marshaller converts to a string and frees.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Unicode) ]
		internal static extern void PS_MenuGetItem(IntPtr viewPointer,
													Menu Menu,
													Tool Tool,
													int TopMenuID,
													int SubMenuID,
													[MarshalAs(UnmanagedType.BStr)] out String menuText);

		/// <summary>
		/// Starts iteration by filling the first TopMenuID and SubMenuID pair. PS_MenuGetNextItemID
		/// continues from there.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_MenuGetFirstItemID(IntPtr viewPointer,
													Menu Menu,
													Tool Tool,
													out int TopMenuID,
													out int SubMenuID);
		
		/// <summary>
		/// Both iteration calls return void, so any end-of-list signal has to come through the ids
		/// they write.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_MenuGetNextItemID(IntPtr viewPointer,
													Menu Menu,
													Tool Tool,
													out int TopMenuID,
													out int SubMenuID);
		
		/// <summary>
		/// Checked, enabled and visible each have a BOOL getter and a setter, keyed by the same
		/// four-part address.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool PS_MenuGetItemChecked(IntPtr viewPointer,
													Menu Menu,
													Tool Tool,
													int TopMenuID,
													int SubMenuID);
		
		/// <summary>
		/// bExclusive is a separate BOOL, sent alongside the checked state.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_MenuSetItemChecked(IntPtr viewPointer,
													Menu Menu,
													Tool Tool,
													int TopMenuID,
													int SubMenuID,
													bool bChecked,
													bool bExclusive);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool PS_MenuGetItemEnabled(IntPtr viewPointer,
													Menu Menu,
													Tool Tool,
													int TopMenuID,
													int SubMenuID);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_MenuSetItemEnabled(IntPtr viewPointer,
													Menu Menu,
													Tool Tool,
													int TopMenuID,
													int SubMenuID,
													bool bEnabled,
													bool bExclusive);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool PS_MenuGetItemVisible(IntPtr viewPointer,
													Menu Menu,
													Tool Tool,
													int TopMenuID,
													int SubMenuID);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_MenuSetItemVisible(IntPtr viewPointer,
													Menu Menu,
													Tool Tool,
													int TopMenuID,
													int SubMenuID,
													bool bVisible,
													bool bExclusive);
		
		#endregion
		
		#region Kernel
		/// <summary>
		/// QueryPerformanceCounter is a stdcall Windows API, and it is declared with StdCall here
		/// to match.
		/// </summary>
		[DllImport("Kernel32.dll", CallingConvention=CallingConvention.StdCall) ]
		internal static extern uint QueryPerformanceCounter(out long performanceCount);
		#endregion
		
		#region IAMPV
		
		/// <summary>
		/// ICM enabling is a BOOL setter and getter on the view pointer.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetICMEnabled(IntPtr viewPointer, bool bVisible);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern bool PS_GetICMEnabled(IntPtr viewPointer);
		
		/// <summary>
		/// The profile name is a temporary BSTR copy.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
		internal static extern void PS_SetMonitorProfileName(IntPtr viewPointer, [MarshalAs(UnmanagedType.BStr)] String ProfileName);
		
		/// <summary>
		/// The getter returns a raw pointer, unlike the BSTR setter, so conversion and any freeing
		/// fall to the caller.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Unicode) ]
		internal static extern void PS_GetMonitorProfileName(IntPtr viewPointer, out IntPtr ProfileName);

		/// <summary>
		/// A string return with CharSet.Unicode is read as a wide string. The marshaller copies it
		/// and then frees the native buffer with CoTaskMemFree, so the native side must allocate it
		/// that way.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
		internal static extern String PS_GetDefaultMonitorProfileName(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Unicode) ]
		internal static extern void PS_SetPrinterProfileName(IntPtr viewPointer, [MarshalAs(UnmanagedType.BStr)] String ProfileName);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Unicode) ]
		internal static extern void PS_GetPrinterProfileName(IntPtr viewPointer, out IntPtr ProfileName);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Unicode) ]
		internal static extern void PS_SetTargetProfileName(IntPtr viewPointer, [MarshalAs(UnmanagedType.BStr)] String ProfileName);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Unicode) ]
		internal static extern void PS_GetTargetProfileName(IntPtr viewPointer, out IntPtr ProfileName);
		
		/// <summary>
		/// Render intent is passed as its enum integer; the getter below returns it the same way.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetRenderIntent(IntPtr viewPointer, RenderIntent eRenderIntent);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern RenderIntent PS_GetRenderIntent(IntPtr viewPointer);
		
		/// <summary>
		/// Proofing enabling is a BOOL pair, like ICM enabling above.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetICMProofingEnabled(IntPtr viewPointer, bool bVisible);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool PS_GetICMProofingEnabled(IntPtr viewPointer);
		
		/// <summary>
		/// Returns a Result and passes the answer through an out bool.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result PS_GetTouchCapableOS(IntPtr viewPointer, out bool bTouchCapable);
		
		/// <summary>
		/// Each TouchOperation is enabled separately through this getter and its setter.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool PS_GetTouchOperationEnabled(IntPtr viewPointer, TouchOperation touchOperation);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetTouchOperationEnabled(IntPtr viewPointer, TouchOperation touchOperation, bool bNewVal);
		
		/// <summary>
		/// Like the OS check, this returns a Result with the answer in an out bool.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result PS_GetTouchDeviceAvailable(IntPtr viewPointer, out bool bTouchDeviceAvailable);
		
		/// <summary>
		/// Touch mode is returned as its enum integer.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern TouchMode PS_GetTouchMode(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetTouchMode(IntPtr viewPointer, TouchMode touchMode);
		
		/// <summary>
		/// Two-finger pan requirement, read as a BOOL.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool PS_GetTouchRequireTwoFingerPanEnabled(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetTouchRequireTwoFingerPanEnabled(IntPtr viewPointer, bool bNewVal);
		
		/// <summary>
		/// Event filtering, read as a BOOL.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool PS_GetTouchFilterEvents(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetTouchFilterEvents(IntPtr viewPointer, bool bNewVal);
		
		/// <summary>
		/// Minimum and trigger rotation angles are separate doubles, each with a getter and setter.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern double PS_GetTouchMinimumRotationAngle(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetTouchMinimumRotationAngle(IntPtr viewPointer, double newVal);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern double PS_GetTouchTriggerRotationAngle(IntPtr viewPointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void PS_SetTouchTriggerRotationAngle(IntPtr viewPointer, double newVal);
		
		/// <summary>
		/// Takes no arguments at all, so it answers for whatever message the native side is
		/// currently handling.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern bool IX_IsMessageFromTouch();
		#endregion
        #region Extensions
        /// <summary>
        /// Tag number and type are read from the image's current tag. IX_FirstTag and IX_NextTag
        /// move that position.
        /// </summary>
        [DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern int IX_GetTagNumber(IntPtr imagePointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern short IX_GetTagType(IntPtr imagePointer);
		
		/// <summary>
		/// Starts tag iteration at a level given as a byte.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_FirstTag(IntPtr imagePointer, Byte nlevel);
		
		/// <summary>
		/// Advances to the next tag. Its Result is the only signal of reaching the end.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_NextTag(IntPtr imagePointer);
		
		/// <summary>
		/// Deletes the tag at the current iteration position.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_DeleteTag(IntPtr imagePointer);
		
		/// <summary>
		/// vData is an object, so it is marshalled as a VARIANT by value. dwCount and wTagType
		/// describe its contents separately and must agree with it.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_AddTag(IntPtr imagePointer, int nTagNbr, Byte nLevel, short wTagType, int dwCount, Object vData);
		
		/// <summary>
		/// The current tag's data comes back as a VARIANT that the marshaller converts to a managed
		/// object.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void IX_GetTagDataPtr(IntPtr imagePointer, out Object pv);
		
		/// <summary>
		/// Clears every tag on the image and returns nothing.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void IX_DeleteAllTags(IntPtr imagePointer);
		
		/// <summary>
		/// Get and set of the pic list take a BSTR file name and a page number.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Unicode) ]
		internal static extern Result IX_MetaGetPicList(IntPtr imagePointer, [MarshalAs(UnmanagedType.BStr)] String filename, int pageNumber);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Unicode) ]
		internal static extern Result IX_MetaSetPicList(IntPtr imagePointer, [MarshalAs(UnmanagedType.BStr)] String filename, int pageNumber);
		
		/// <summary>
		/// Single-page delete takes a BSTR file name and one page number.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Unicode) ]
		internal static extern Result IX_DeletePage(IntPtr imagePointer, [MarshalAs(UnmanagedType.BStr)] String filename, int pageNumber);
		
		/// <summary>
		/// Deletes a run of pages: pageNumber 2 with numberOfPages 3 names pages 2, 3 and 4 in
		/// whatever numbering the native side uses.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Unicode) ]
		internal static extern Result IX_DeletePages(IntPtr imagePointer, [MarshalAs(UnmanagedType.BStr)] String filename, int pageNumber, int numberOfPages);
		
		/// <summary>
		/// Source and destination names are separate BSTR copies.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Unicode) ]
		internal static extern Result IX_CompactFile(IntPtr imagePointer, [MarshalAs(UnmanagedType.BStr)] String srcFileName, [MarshalAs(UnmanagedType.BStr)] String dstFileName);
		
		/// <summary>
		/// The order here is source, destination, page, which differs from IX_InsertPages below.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Unicode) ]
		internal static extern Result IX_InsertPage(IntPtr imagePointer, [MarshalAs(UnmanagedType.BStr)] String srcFileName, [MarshalAs(UnmanagedType.BStr)] String dstFileName, int pageNumber);
		
		/// <summary>
		/// The order here is source, source page, count, destination, destination page. The four
		/// ints and two strings are easy to misplace against IX_InsertPage's layout.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Unicode) ]
		internal static extern Result IX_InsertPages(IntPtr imagePointer,
													[MarshalAs(UnmanagedType.BStr)] String srcFileName,
													int srcPageNumber,
													int numberOfPages,
													[MarshalAs(UnmanagedType.BStr)] String dstFileName,
													int dstPageNumber);
		
		/// <summary>
		/// IPTC data sets are walked with First and Next, then read one at a time with
		/// IX_IPTCGetDataSet.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_IPTCFirstDataSet(IntPtr imagePointer);

		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_IPTCNextDataSet(IntPtr imagePointer);
		
		/// <summary>
		/// Record and id come back as bytes, type and count as ints, and the data as a VARIANT
		/// converted to a managed object.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_IPTCGetDataSet(IntPtr imagePointer, out Byte record, out Byte DataSetID, out int DataSetType, out int Count, out Object Data);

		/// <summary>
		/// The data goes as a VARIANT by value, described by DataSetType and Count.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_IPTCAddDataSet(IntPtr imagePointer, Byte record, Byte DataSetID, int DataSetType, int Count, Object Data);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void IX_IPTCDeleteAllDataSet(IntPtr imagePointer);
		
		/// <summary>
		/// CALS tags use the same first, next and get-current pattern.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_CALSFirstTag(IntPtr imagePointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_CALSNextTag(IntPtr imagePointer);
		
		/// <summary>
		/// Both strings come back as BSTRs that the marshaller converts and frees.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_CALSGetCurrentTag(IntPtr imagePointer, [MarshalAs(UnmanagedType.BStr)] out String CalsIs, [MarshalAs(UnmanagedType.BStr)] out String CalsData);
		
		/// <summary>
		/// Both strings go in as temporary BSTR copies.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_CALSAddTag(IntPtr imagePointer, [MarshalAs(UnmanagedType.BStr)] String CalsIs, [MarshalAs(UnmanagedType.BStr)] String CalsData);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void IX_CALSDeleteAllTag(IntPtr imagePointer);

		/// <summary>
		/// MODCA tags follow the same first, next and get-current walk.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_MODCAFirstTag(IntPtr imagePointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_MODCANextTag(IntPtr imagePointer);

		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void IX_MODCADeleteAllTag(IntPtr imagePointer); 
		
		/// <summary>
		/// The id and count come through out ints, and the tag data comes through a VARIANT.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_MODCAGetCurrentTag(IntPtr imagePointer, out int ModcaId, out int Count, out Object ModcaData);
		
		/// <summary>
		/// The data is a VARIANT by value, with ModcaId and Count alongside it.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_MODCAAddTag(IntPtr imagePointer, int ModcaId, int Count, Object Data);
		
		/// <summary>
		/// Creates a processor under a workspace and returns its integer id. Every processing call
		/// below takes that id together with an image pointer.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_ProcessorInit(out int ProcessID, IntPtr workspace);
		
		/// <summary>
		/// Releases a processor by the id IX_ProcessorInit returned.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_ProcessorDelete(int ProcessID);

		/// <summary>
		/// Takes the delegate type, so the marshaller builds the function pointer. The caller must
		/// keep the delegate referenced until IX_ReleaseProcessorEventDelegate is called on the
		/// same id.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_RegisterProcessorEventDelegate(int ProcessorID, Processor.ProcessorEventsDelegate pEventDelegate);

		/// <summary>
		/// Releases the registration for one processor id.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_ReleaseProcessorEventDelegate(int ProcessorID);
		
		/// <summary>
		/// Processor progress mirrors the workspace progress pair, but it is keyed by processor id.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_SetProcessorProgressEnabled(int ProcessorID, bool enabled);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetProcessorProgressEnabled(int ProcessorID, out bool enabled);
		
		/// <summary>
		/// The percent is a bare int, unclamped on the managed side.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetProcessorProgressPercent(int ProcessorID, out int percent);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_SetProcessorProgressPercent(int ProcessorID, int percent);			
		
		/// <summary>
		/// Processing calls share one shape: image pointer first, processor id second, then the
		/// operation's own arguments.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_AutoContrast(IntPtr imagePointer, int ProcessorID);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_AutoLevel(IntPtr imagePointer, int ProcessorID);
		
		/// <summary>
		/// Intensity is a short, as it is for contrast below.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Brightness(IntPtr imagePointer, int ProcessorID, short intensity);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Contrast(IntPtr imagePointer, int ProcessorID, short intensity);
		
		/// <summary>
		/// Gamma is a float.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Gamma(IntPtr imagePointer, int ProcessorID, float gamma);
		
		/// <summary>
		/// Bits per pixel, palette type and dither type go as ints and enum values.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_ColorDepth(IntPtr imagePointer, int ProcessorID, int bitsPerPixel, PaletteType paletteType, DitherType ditherType);
		
		/// <summary>
		/// Hue, saturation and luminance are ints, with AdjustType choosing how they apply.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_AdjustHSL(IntPtr imagePointer, int ProcessorID, AdjustType adjustType, int hue, int saturation, int luminance);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_AdjustRGB(IntPtr imagePointer, int ProcessorID, AdjustType adjustType, int red, int green, int blue);
		
		/// <summary>
		/// count is ref, not out, so its starting value is sent too, and C# requires it to be
		/// assigned before the call.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_ColorCount(IntPtr imagePointer, int ProcessorID, int color, ref uint count);
		
		/// <summary>
		/// The unique color count also comes through a ref uint, with the same requirement to
		/// assign it first.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_UniqueColors(IntPtr imagePointer, int ProcessorID, ref uint count);
		
		/// <summary>
		/// The three colors are plain ints.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_ReplaceColors(IntPtr imagePointer, int ProcessorID, int fromColor, int toColor, int replacementColor);
		
		/// <summary>
		/// The three arrays are pinned and filled in place. No length is passed, so each array must
		/// already be as long as the native side writes.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_RGBColorCount(IntPtr imagePointer, int ProcessorID, [In,Out] int[] redCount, [In,Out] int[] greenCount, [In,Out] int[] blueCount);
		
		/// <summary>
		/// border is a System.Drawing.Point passed by value as two ints, X then Y.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_AutoCrop(IntPtr imagePointer, int ProcessorID, float percentCrop, Point border);
		
		/// <summary>
		/// percentToCrop is a float and cropType an enum.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_CropBorder(IntPtr imagePointer, int ProcessorID, float percentToCrop, CropType cropType);
		
		/// <summary>
		/// The crop rectangle is a ProcessorRect passed by value, not by ref.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Crop(IntPtr imagePointer, int ProcessorID, ProcessorRect cropRectangle);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Flip(IntPtr imagePointer, int ProcessorID);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Mirror(IntPtr imagePointer, int ProcessorID);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Negate(IntPtr imagePointer, int ProcessorID);
		
		/// <summary>
		/// The angle is a double passed by value.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Rotate(IntPtr imagePointer, int ProcessorID, double rotationAngle);
		
		/// <summary>
		/// newSize is a System.Drawing.Size passed by value as Width then Height. The two scale
		/// flags are BOOLs.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Resize(IntPtr imagePointer, int ProcessorID, Size newSize, ResizeType resizeType, bool scaleResizeToGray, bool scaleResizePreserveBlack);
		
		/// <summary>
		/// The blend percent is a plain int.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Blend(IntPtr imagePointer, int ProcessorID, int blendPercent);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Buttonize(IntPtr imagePointer, int ProcessorID, ButtonStyle style, int bevelWidth, int bevelIntensity);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Blur(IntPtr imagePointer, int ProcessorID);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Diffuse(IntPtr imagePointer, int ProcessorID);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Dilate(IntPtr imagePointer, int ProcessorID);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Despeckle(IntPtr imagePointer, int ProcessorID);
		
		/// <summary>
		/// The deskew mode is an enum; the document-oriented deskew further down takes explicit
		/// thresholds instead.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Deskew(IntPtr imagePointer, int ProcessorID, DeskewType deskewType);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Emboss(IntPtr imagePointer, int ProcessorID);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Equalize(IntPtr imagePointer, int ProcessorID);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Erode(IntPtr imagePointer, int ProcessorID);
		
		/// <summary>
		/// Intensity and two velocity components are plain ints.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_MotionBlur(IntPtr imagePointer, int ProcessorID, int intensity, int velocityX, int velocityY);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Median(IntPtr imagePointer, int ProcessorID);
		
		/// <summary>
		/// Destination image first, source second, then the processor id, so the id is third here
		/// rather than second. Transparency is a BOOL plus an int color, and two int percents
		/// follow.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Merge(IntPtr destinationImagePointer, IntPtr sourceImagePointer, int ProcessorId, MergeSize mergeSize, MergeStyle mergeStyle, bool transparent, int transparentColor, int mergePercentHigh, int mergePercentLow);
		
		/// <summary>
		/// The block size is a plain int.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Mosaic(IntPtr imagePointer, int ProcessorID, int blockSize);
		
		/// <summary>
		/// Frequency and intensity are plain ints.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Noise(IntPtr imagePointer, int ProcessorID, int frequency, int intensity);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Outline(IntPtr imagePointer, int ProcessorID);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Parabolic(IntPtr imagePointer, int ProcessorID, ParabolicType type);
		
		/// <summary>
		/// Takes a perspective type and a percent.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Perspective(IntPtr imagePointer, int ProcessorID, PerspectiveType perspectiveType, int percent);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Pinch(IntPtr imagePointer, int ProcessorID, int intensity);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Posterize(IntPtr imagePointer, int ProcessorID, int numberOfLevels);
		
		/// <summary>
		/// The four bounding points are Points passed by value, each as two ints.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_PolynomialWarp(IntPtr imagePointer, int ProcessorID, Point boundingPoint1, Point boundingPoint2, Point boundingPoint3, Point boundingPoint4);
		
		/// <summary>
		/// Three int adjustments and a DefectType follow the processor id.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_RemoveDust(IntPtr imagePointer, int ProcessorID, int defectThreshold, int defectFilterAdjustment, int defectSmoothingAdjustment, DefectType defectType);
		
		/// <summary>
		/// The scratch is described by start and end Points by value, followed by four ints and a
		/// DefectType.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_RemoveScratches(IntPtr imagePointer, int ProcessorID, Point scratchStartingPoint, Point scratchEndingPoint, int scratchLineWidth, int scratchThreshold, int scratchFilterAdjustment, int scratchSmoothingAdjustment, DefectType scratchType);
		
		/// <summary>
		/// Precision, shade and glare are enums passed as integers.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_RemoveRedeye(IntPtr imagePointer, int ProcessorID, RedeyePrecision precision, RedeyeShade eyeShade, RedeyeGlare eyeGlare);
		
		/// <summary>
		/// bUseRedeyeRectangles is a BOOL choosing whether the rectangle list maintained by the
		/// calls below is used.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_AutoRemoveRedeye(IntPtr imagePointer, int ProcessorID, RedeyeShade eyeShade, RedeyeGlare eyeGlare, bool bUseRedeyeRectangles);

		/// <summary>
		/// Reads one rectangle by recID, returning position, size and confidence through out ints.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetRedeyeRectangle(IntPtr imagePointer, int ProcessorID, int recID, out int pX, out int pY, out int pWidth, out int pHeight, out int pConfidence);
		
		/// <summary>
		/// Overwrites the rectangle at recID with the given values.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_SetRedeyeRectangle(IntPtr imagePointer, int ProcessorID, int recID, int X, int Y, int Width, int Height, int Confidence);
		
		/// <summary>
		/// Adds a rectangle and reports the count afterward through pRecCount.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_AddRedeyeRectangle(IntPtr imagePointer, int ProcessorID, out int pRecCount, int X, int Y, int Width, int Height, int Confidence);
		
		/// <summary>
		/// The total count bounds the recID values the get, set and delete calls accept.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetRedeyeTotalCount(IntPtr imagePointer, int ProcessorID, out int pCount);
		
		/// <summary>
		/// Deleting by id can shift which rectangle later ids refer to; IX_GetRedeyeTotalCount
		/// gives the current count.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_DeleteRedeyeRectangle(IntPtr imagePointer, int ProcessorID, int recID);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_DeleteAllRedeyeRectangles(IntPtr imagePointer, int ProcessorID);
		
		/// <summary>
		/// Frequency, intensity and a RippleDirection enum.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Ripple(IntPtr imagePointer, int ProcessorID, int frequency, int intensity, RippleDirection direction);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Sharpen(IntPtr imagePointer, int ProcessorID, int intensity, SharpenFilter filter);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Soften(IntPtr imagePointer, int ProcessorID, int intensity, SoftenFilter filter);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Solarize(IntPtr imagePointer, int ProcessorID, int threshold);
		
		/// <summary>
		/// The swirl amount is a double in degrees.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Swirl(IntPtr imagePointer, int ProcessorID, double degrees);
		
		/// <summary>
		/// The tile size is a Size passed by value.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Tile(IntPtr imagePointer, int ProcessorID, Size tileSize);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Twist(IntPtr imagePointer, int ProcessorID, int blockSize, TwistRotation rotation);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Unsharpen(IntPtr imagePointer, int ProcessorID, int intensity, UnsharpenFilter filter);

		/// <summary>
		/// Region calls take only the processor id, so a region belongs to the processor and
		/// applies to whichever image the next processing call passes.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_RgnAddPoint(int ProcessorID, int x, int y);
		
		/// <summary>
		/// Creates an empty region for the processor; points are added with IX_RgnAddPoint.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_RgnCreate(int ProcessorID);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_RgnDelete(int ProcessorID);
		
		/// <summary>
		/// bIPArea turns the area on or off, and four ints give x, y, width and height.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern Result IX_Area(int ProcessorID, Boolean bIPArea, int nIPAreaX, int nIPAreaY, int nIPAreaWidth, int nIPAreaHeight);
		
		/// <summary>
		/// Sets only the area flag, without a rectangle.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_SetIPArea(int ProcessorID, Boolean bIPArea);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_SetRgnEnabled(int ProcessorID, Boolean bRgnEnabled);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetIPArea(int ProcessorID, out Boolean bIPArea);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetRgnEnabled(int ProcessorID, out Boolean bRgnEnabled);
		
		/// <summary>
		/// Builds a region from a ProcessorRect by value, with a RegionType.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_RgnCreateFromRect(int ProcessorID, ProcessorRect RecRegion, RegionType RegionType);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_SetContrastMethod(int ProcessorID, ContrastMethod contrastMethod);
		
		/// <summary>
		/// The palette handle is passed as a raw IntPtr.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_SetLogPaletteFile(int ProcessorID, IntPtr hLogPalette);
		
		/// <summary>
		/// The background color is an int stored on the processor, not on an image.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_SetBackGroundColor(int ProcessorID, int clrBackGround);
		
		/// <summary>
		/// The matrix array is pinned and read by native code with no length passed. nIPMatrixD and
		/// nIPMatrixI are plain shorts.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Matrix(IntPtr imagePointer, int ProcessorID, [In] short[] nIPMatrixV, short nIPMatrixD, short nIPMatrixI);
		
		/// <summary>
		/// Eight tuning values follow the processor id, from mode to blur.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_Binarize(IntPtr imagePointer,
																							int ProcessorID,
																							BinarizeMode eIPBinMode,
																							int lIPBinLowThreshold,
																							int lIPBinHighThreshold,
																							int lIPBinGridAngle,
																							int lIPBinGridPitch,
																							int lIPBinEccentricity,
																							int lIPBinLCEFactor,
																							BinarizeBlur lIPBinBlur);
		
		/// <summary>
		/// Returns through outs the same eight values IX_Binarize takes, in the same order, so its
		/// results can be passed straight into IX_Binarize.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_AutoBinarize(IntPtr imagePointer,
																							int ProcessorID,
																							out BinarizeMode eIPBinMode,
																							out int lIPBinLowThreshold,
																							out int lIPBinHighThreshold,
																							out int lIPBinGridAngle,
																							out int lIPBinGridPitch,
																							out int lIPBinEccentricity,
																							out int lIPBinLCEFactor,
																							out BinarizeBlur lIPBinBlur);
		
		/// <summary>
		/// Takes no parameters beyond the image and processor, so nothing it chooses comes back to
		/// the caller.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_AutoBinarize2(IntPtr imagePointer, int ProcessorID);
		
		/// <summary>
		/// Returns four plane handles as raw IntPtrs that no managed code here frees.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_ColorSeparation(IntPtr imagePointer,
																							int ProcessorID,
																							SeparationType enumIPSeparationType,
																							out IntPtr hPlane1,
																							out IntPtr hPlane2,
																							out IntPtr hPlane3,
																							out IntPtr hPlane4);
		
		/// <summary>
		/// Joins planes from raw pixel pointers that share one Width, Height and Stride. The memory
		/// behind those pointers is not pinned by the marshaller.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_ColorJoin(IntPtr imagePointer,
																							int ProcessorID,
																							JoinType nJoinType,
																							int Width,
																							int Height,
																							int Stride, 
																							IntPtr pPlane1,
																							IntPtr pPlane2,
																							IntPtr pPlane3,
																							IntPtr pPlane4);
		
		/// <summary>
		/// Takes plane handles of the same IntPtr kind that IX_ColorSeparation hands out.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_ColorJoinHandle(IntPtr imagePointer,
																							int ProcessorID,
																							JoinType nJoinType,
																							IntPtr hPlane1,
																							IntPtr hPlane2,
																							IntPtr hPlane3,
																							IntPtr hPlane4);
		
		/// <summary>
		/// MinimumAngle is a double, confidence and quality are shorts, and PadColor is an int
		/// color.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_DocumentDeskew(IntPtr imagePointer,
																							int ProcessorID,
																							double MinimumAngle,
																							short MinimumConfidence,
																							int PadColor,
																							Boolean MaintainOriginalSize,
																							short Quality);
		
		/// <summary>
		/// Speck width and height are shorts.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_DocumentDespeckle(IntPtr imagePointer, int ProcessorID, short SpeckWidth, short SpeckHeight);
		
		/// <summary>
		/// MinLength is an int, MinAspectRatio a double, and the rest are shorts.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_DocumentLineRemoval(IntPtr imagePointer,
																							int ProcessorID,
																							int MinLength,
																							short MaxThickness,
																							double MinAspectRatio,
																							short MaxGap,
																							short MaxCharRepairSize);
		
		/// <summary>
		/// Amount is a short and Direction an enum; IX_DocumentErode has the same shape.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_DocumentDilate(IntPtr imagePointer, int ProcessorID, short Amount, EnhancementDirection Direction);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_DocumentErode(IntPtr imagePointer, int ProcessorID, short Amount, EnhancementDirection Direction);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_DocumentZoomSmooth(IntPtr imagePointer, int ProcessorID);
		
		/// <summary>
		/// The shear angle is a double, with a pad color and a ShearType.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_DocumentShear(IntPtr imagePointer, int ProcessorID, double ShearAngle, int PadColor, ShearType ShearType);
		
		/// <summary>
		/// Area is a System.Drawing.Rectangle passed by value, so native code receives X, Y, Width,
		/// Height.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_DocumentBlobRemoval(IntPtr imagePointer,
																								int ProcessorID,
																								Rectangle Area,
																								int MinPixelCount,
																								int MaxPixelCount,
																								short MinDensity);
		
		/// <summary>
		/// Four int margins, then object size, gap fill and a BOOL.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_DocumentBlankPageDetect(IntPtr imagePointer,
																								int ProcessorID,
																								int LeftMargin,
																								int TopMargin,
																								int RightMargin,
																								int BottomMargin,
																								int MinObjectDimension,
																								int GapFill,
																								Boolean IgnoreBorder);
																		
		/// <summary>
		/// DeskewBorder is a BOOL.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_DocumentBorderCrop(IntPtr imagePointer, int ProcessorID, Boolean DeskewBorder);
		
		/// <summary>
		/// These getters take only the image pointer and processor id, so what they report must
		/// come from state left by earlier processing calls on that same pair.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetIPRotationAngle(IntPtr imagePointer, int ProcessorID, out double Angle);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetIPConfidence(IntPtr imagePointer, int ProcessorID, out short Confidence);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetIPVariation(IntPtr imagePointer, int ProcessorID, out short Variation);
		
		/// <summary>
		/// Returns the modified flag through an out Boolean.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetIPImageWasModified(IntPtr imagePointer, int ProcessorID, out Boolean ImageModified);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetIPCountOfSpecsFound(IntPtr imagePointer, int ProcessorID, out int Count);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetIPCountOfLinesFound(IntPtr imagePointer, int ProcessorID, out int Count);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetIPCountOfObjectsFound(IntPtr imagePointer, int ProcessorID, out int Count);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_GetIPBlankPageDetected(IntPtr imagePointer, int ProcessorID, out Boolean BlankPage);
		
		/// <summary>
		/// The color and three channel values are shorts.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_AdjustColorBalance(IntPtr imagePointer,
																							int ProcessorID,
																							short color,
																							short red,
																							short green,
																							short blue);
		
		/// <summary>
		/// Shadows and highlights are shorts.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_AdjustLightness(IntPtr imagePointer, int ProcessorID, short shadows, short highlights);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_AutoColorBalance(IntPtr imagePointer, int ProcessorID);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_AutoLightness(IntPtr imagePointer, int ProcessorID);
		
		/// <summary>
		/// Adds an alpha plane from a handle. IX_AlphaAdd below takes raw data with explicit
		/// dimensions instead.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_AlphaAddHandle(IntPtr imagePointer, int ProcessorID, IntPtr hPlane);
		
		/// <summary>
		/// The data pointer is not pinned or copied by the marshaller, and Width, Height and Stride
		/// must describe it.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_AlphaAdd(IntPtr imagePointer, int ProcessorID, int Width, int Height, int Stride, IntPtr pData);
		
		/// <summary>
		/// Returns the alpha plane and palette as raw IntPtr handles.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_AlphaBitmapReturn(IntPtr imagePointer, int ProcessorID, out IntPtr hPlane, out IntPtr hPalette);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_AlphaRemove(IntPtr imagePointer, int ProcessorID);
		
		/// <summary>
		/// Sets one pixel's alpha, given as a byte, at integer coordinates.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_AlphaSet(IntPtr imagePointer, int ProcessorID, int x, int y, Byte AlphaValue);
		
		/// <summary>
		/// Reads one pixel's alpha into an out byte.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_AlphaGet(IntPtr imagePointer, int ProcessorID, int x, int y, out Byte pAlphaValue);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_AlphaInvert(IntPtr imagePointer, int ProcessorID);
		
		/// <summary>
		/// Fills the whole alpha plane with one byte value.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_AlphaFill(IntPtr imagePointer, int ProcessorID, Byte AlphaValue);
		
		/// <summary>
		/// Flattens alpha against an int color.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_AlphaFlatten(IntPtr imagePointer, int ProcessorID, int clrColor);
		#endregion
		#region Security and initialization

		/// <summary>
		/// The name is marshalled as a UTF-16 copy and applied through the workspace pointer.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
		internal static extern Result IX_SetSolutionName(IntPtr workspacePointer, String solutionName);
		
		/// <summary>
		/// The key goes as four 32-bit uints.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_SetSolutionKey(IntPtr workspacePointer, uint pw0, uint pw1, uint pw2, uint pw3);
		
		/// <summary>
		/// The key string is marshalled as UTF-16.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
		internal static extern Result IX_SetOEMLicenseKey(IntPtr workspacePointer, String OEMkey);

		/// <summary>
		/// Produces the workspace pointer through an out IntPtr. The DesignRunProc delegate here is
		/// subject to the lifetime rule noted at its declaration.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
		internal static extern Result IX_WrkrInit(out IntPtr workspacePointer, String componentDll, IxControlType controlType, DesignRunProc pfnDR, IntPtr dwUser);
		
		/// <summary>
		/// Takes no arguments, unlike IX_FreeWorkspace, which takes a specific workspace.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern Result IX_WrkrDelete();

		/// <summary>
		/// Frees a workspace by the pointer IX_WrkrInit returned.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl) ]
		internal static extern Result IX_FreeWorkspace(IntPtr workspacePointer);
		
		/// <summary>
		/// Evaluation mode is returned as its enum integer, unchecked.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern EvaluationMode IX_GetEvalMode(IntPtr workspacePointer);
		
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern void IX_SetEvalMode(IntPtr workspacePointer, EvaluationMode mode);

		/// <summary>
		/// The feature name is marshalled as UTF-16, and the answer comes back as a Result.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl, CharSet=CharSet.Unicode) ]
		internal static extern Result IX_IPLicenseCheck(IntPtr workspacePointer, String feature);
		
		/// <summary>
		/// License status is returned as its enum integer.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern LicenseStatus IX_GetLicenseType(IntPtr workspacePointer);

		/// <summary>
		/// The debug flag comes through an out bool, with the status as a Result.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern Result IX_GetDebug(IntPtr workspacePointer, out bool bEnabled);

		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern Result IX_SetDebug(IntPtr workspacePointer, bool bEnabled);

		/// <summary>
		/// The log file name comes back as a raw pointer; CharSet does not apply to an IntPtr.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
		internal static extern Result IX_GetDebugLogFile(IntPtr workspacePointer, out IntPtr pVal);

		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
		internal static extern Result IX_SetDebugLogFile(IntPtr workspacePointer, string newVal);

		/// <summary>
		/// The error level crosses as its enum integer through an out parameter.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern Result IX_GetErrorLevel(IntPtr workspacePointer, out DebugErrorLevel pVal);

		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention = CallingConvention.Cdecl)]
		internal static extern Result IX_SetErrorLevel(IntPtr workspacePointer, DebugErrorLevel newVal);
		#endregion
		
		/// <summary>
		/// The reduced data arrives as a native pointer and a length, not as a managed array, so a
		/// handler copies it, for example with Marshal.Copy, to get bytes. userData is the opaque
		/// IntPtr the caller supplied.
		/// </summary>
		internal delegate void ReduceCompletedDelegate(IntPtr pReducedData, int nReducedDataLength, IntPtr userData);
		
		/// <summary>
		/// The source array is pinned only for the duration of this call. If native code invokes
		/// onComplete after the call returns, the caller must still hold a reference to that
		/// delegate. userData is not interpreted anywhere on the managed side.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_ReduceJpeg([In] IntPtr pWorkspace,
																							[In] Byte[] pSourceData,
																							[In] int nSourceDataLength,
																							[In] int nQualityFactor,
																							ReduceCompletedDelegate onComplete,
																							IntPtr userData,
																							TransformMode transformMode);

		/// <summary>
		/// Same callback contract as IX_ReduceJpeg, without a quality factor or transform mode.
		/// </summary>
		[DllImport("Drarivan.ImagXpress13.Common.13.7.4.41", CallingConvention=CallingConvention.Cdecl) ]
		internal static extern Result IX_ReducePng([In] IntPtr pWorkspace,
																							[In] Byte[] pSourceData,
																							[In] int nSourceDataLength,
																							ReduceCompletedDelegate onComplete,
																							IntPtr userData);
        #endregion


        /// <summary>
        /// Loads the worker dll from a file.
        /// </summary>
        internal static void LoadWorkerDllFromResource()
		{
			// Locks on the type object, so load and unload calls from any thread are serialized
			// against each other.
			lock (typeof(WorkerImports))
			{
				// The count rises before the loaded check, so every call, even one that finds the
				// worker loaded, is balanced by one later unload. Two loads take it from 0 to 2
				// with a single initialize.
				Interlocked.Increment(ref _Instance);
                try
                {
					// When the worker is already loaded, the call returns with the count raised
					// and does no further work.
					if (workerDllLoaded) return;
                    // A fresh WorkerLoader is created on each attempt while nothing is loaded,
                    // including a retry after a failed attempt.
                    workerLoader = new WorkerLoader();
					workerLoader.WorkerLoaderInitialize();
					// The flag is set only after WorkerLoaderInitialize returns. A throw leaves it
					// false, so the next call retries from scratch.
					workerDllLoaded = true;
					return;
                }
                catch (WorkerLoaderException ex)
                {
					// A failed load backs out its own increment, keeping the counter equal to the
					// number of successful loads not yet unloaded.
					Interlocked.Decrement(ref _Instance);
                    // If the extraction path reported by the loader already exists on disk, the
                    // failure surfaces as an ImagXpressException asking about installed files.
                    // Otherwise the loader's own exception propagates.
                    if (System.IO.File.Exists(workerLoader.GetExtractionNameAndPath()))
                        throw new ImagXpressException("Could not initialize ImagXpress, are all of the correct files on this PC?");
                    else
                        throw ex;
                }
                catch (System.Exception ex)
                {
					// Any other exception also backs out the increment before propagating, so a
					// failure of any kind leaves the count where it started.
					Interlocked.Decrement(ref _Instance);
					throw ex;
				}
            }
		}

		/// <summary>
		/// Undoes one load. While the worker is loaded, each call lowers the count, and only the
		/// call that brings it to zero runs WorkerLoaderTerminate. Tracing two loads and two
		/// unloads: the first unload goes from 2 to 1 and returns, and the second goes from 1 to 0,
		/// terminates and clears the flag.
		/// </summary>
		internal static void UnloadWorkerDll()
		{
			lock (typeof(WorkerImports))
			{
				// The || short-circuits, so when nothing is loaded the counter is left untouched.
				// An unload without a matching successful load cannot push it below zero.
				if (!workerDllLoaded || Interlocked.Decrement(ref _Instance) != 0)
					return;
				// Runs on the same instance that was initialized, because the field is replaced
				// only by a load that finds the flag false.
				workerLoader.WorkerLoaderTerminate();
				// Clearing the flag lets a later load create and initialize a fresh WorkerLoader.
				workerDllLoaded = false;
			}
		}
		
		/// <summary>
		/// Reads the flag without taking the type lock, so a call made while another thread is
		/// loading or unloading can see the value from before that thread finishes.
		/// </summary>
		internal static bool IsWorkerDllLoaded()
		{
			return workerDllLoaded;
		}
		

    }
}
