/*
 * Reports the outcome of adding brand annotations: a success flag, an error message that defaults
 * to empty, and per-page results.
 */
using System.Collections.Generic;
using PriraTor.Core.Imaging.Annotations;

namespace PriraTor.Desktop.Jobs;

internal class BrandAnnotationsResult {

    public bool Succeeded { get; init; }
    public string ErrorMessage { get; init; } = string.Empty;

    public IReadOnlyList<BrandAnnotationsPageResult> Pages { get; set; } = [];

}
