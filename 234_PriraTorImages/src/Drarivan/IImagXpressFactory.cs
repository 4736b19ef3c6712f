/*
 * Each Create call returns an ImagXpress instance, which the caller disposes.
 */
using Drarivan.ImagXpressSdk;

namespace PriraTor.Images.Drarivan;

public interface IImagXpressFactory
{
    ImagXpress Create();
}
