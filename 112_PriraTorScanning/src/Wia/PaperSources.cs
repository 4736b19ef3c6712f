/*
 * Scan sources: flatbed is zero, the default; feeder simplex and duplex follow.
 */
namespace PriraTor.Scanning.Wia;

internal enum PaperSources
{
    Flatbed = 0,
    AdfSimplex = 1 ,
    AdfDuplex = 2
}
