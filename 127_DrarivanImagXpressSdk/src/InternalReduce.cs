/*
 * Holds a copy of the bytes that native code hands back through the OnReduced callback.
 */
using System;
using System.Runtime.InteropServices;

namespace Drarivan.ImagXpressSdk;

internal class InternalReduce
{
    private byte[] _data;

    public byte[] Data => _data;

    /// <summary>
    /// Data ends empty if allocation throws, or zero-filled at reducedSize if only the copy throws.
    /// </summary>
    public void OnReduced(IntPtr reducedDataPtr, int reducedSize, IntPtr userData)
    {
        _data = new byte[0];

        try
        {
            _data = new byte[reducedSize];
            Marshal.Copy(reducedDataPtr, _data, 0, reducedSize);
        }
        catch
        {
        }
    }
    public InternalReduce()
    {
        _data = new byte[0];
    }

}
