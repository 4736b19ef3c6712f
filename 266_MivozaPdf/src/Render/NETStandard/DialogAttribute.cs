/*
 * Binds a native memset through a cdecl delegate and exposes it as Memset, which fills byteCount
 * bytes at dest with value and returns what the native call returns.
 */
using System;
using System.Runtime.InteropServices;
using Mivoza.Pdf.Render.NETStandard;

namespace Mivoza.Pdf.Render.NETStandard
{
    internal class DialogAttribute
    {
        private static readonly Lazy<IntPtr> libraryHandle;
        internal static PathConverter.OptionsStack memset;

        static DialogAttribute()
        {
            libraryHandle = new Lazy<IntPtr>(() => GroupSerializer.LoadLibrary<DialogAttribute>(LibraryName));
            // GetFunction reads libraryHandle.Value, so the library is loaded here during type
            // initialization; the Lazy must be assigned on the line before, or this call would
            // find it null.
            memset = GetFunction<PathConverter.OptionsStack>("memset");
        }

        public DialogAttribute()
        {
        }

        static TDelegate GetFunction<TDelegate>(string functionName) where TDelegate: Delegate
        {
            return GroupSerializer.GetFunction<TDelegate>(libraryHandle.Value, functionName);
        }

        static string LibraryName
        {
            get { return string.Empty; }
        }

        internal static IntPtr Memset(IntPtr dest, int value, int byteCount)
        {
            return memset(dest, value, byteCount);
        }

        #region Nested types

        internal class PathConverter
        {
            public PathConverter()
            {

            }

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate IntPtr OptionsStack(IntPtr dest, int c, int byteCount);
        }

        #endregion
    }
}
