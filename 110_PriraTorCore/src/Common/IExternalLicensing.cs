// Interface the code implements and calls; written from its implementors (ExternalLicensing.cs): the object
// registered there unlocks all three toolkits, so callers pass Instance wherever one toolkit licence is wanted.
using Drarivan.ImagXpressSdk;
using Drarivan.PrintProSdk;
using Drarivan.ScanFixXpressSdk;
using PriraTor.Images.Drarivan;

namespace PriraTor.Core.Common;

public interface IExternalLicensing : IImagXpressLicensing, IScanFixLicensing, IPrintProControl
{
}
