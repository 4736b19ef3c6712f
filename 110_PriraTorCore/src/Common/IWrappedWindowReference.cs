/*
 * Pairs a native window handle, held as nint, with the wrapped window object.
 */
namespace PriraTor.Core.Common
{
    public interface IWrappedWindowReference
    {
        nint Handle { get; }
        object Value { get; }
    }
}
