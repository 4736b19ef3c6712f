// Stand-in for the records system's .NET SDK: the COM type library stand-in (stubs/Interop.TRIMSDK) saves through the same
// workgroup server calls.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Interop.TRIMSDK")]
