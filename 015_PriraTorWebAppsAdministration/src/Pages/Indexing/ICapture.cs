/*
 * Lists the capture fields that an indexing page collects.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Pages.Indexing;

public interface ICapture
{
    IEnumerable<ICaptureField> Fields { get; }
}
