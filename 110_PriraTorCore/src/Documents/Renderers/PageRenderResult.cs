/*
 * Outcome of rendering one page: the page reference produced, the outcome, and any error as an
 * exception or as readable text.
 */
using PriraTor.Documents.Abstractions;
using System;

namespace PriraTor.Core.Documents.Renderers
{
    public class PageRenderResult
    {
        public IFilePageReference OutputPage { get; set; }

        public PageRenderOutcomes Outcome { get; set; }

        public Exception Exception { get; set; }

        public string HumanReadableException { get; set; }
    }
}
