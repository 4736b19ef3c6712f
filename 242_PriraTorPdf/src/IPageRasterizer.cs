/*
 * Declares rasterizing with the given options, returning the result as an IntPtr handle.
 */
using System;

namespace PriraTor.Pdf;

public interface IPageRasterizer
{
    IntPtr RasterizeToHdib(RasterizeOptions options);
}
