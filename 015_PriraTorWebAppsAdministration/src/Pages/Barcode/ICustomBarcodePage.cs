/*
 * Describes a page that offers a set of barcode types, listed by name.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Pages.Barcode;

public interface ICustomBarcodePage : IPage
{
    IEnumerable<string> SupportedBarcodes { get; }
}
