/*
 * Holds per-batch state kept beside the core batch: ids of visited pages (a set, so revisits add
 * nothing), prompted output values and page count, the combined output path, and image density
 * details keyed by file page.
 */
using System;
using System.Collections.Generic;
using PriraTor.Core.Documents.Imaging;
using PriraTor.Desktop.Jobs.Output;
using PriraTor.Documents;

namespace PriraTor.Desktop.Jobs;

internal sealed class BatchExtendedProperties : IBatchExtendedProperties {

    public HashSet<Guid> VisitedPages { get; init; } = [];
    public UserPromptedJobOutputValues? UserPromptedJobOutputValues { get; set; }
    public int? UserPromptedFixedPageCount { get; set; }
    public string? CombinedOutputFilePath { get; set; }
    public FilePageReferenceDictionary<ImageDensityDetails> ImageDensityDetails { get; init; } = new();

}
