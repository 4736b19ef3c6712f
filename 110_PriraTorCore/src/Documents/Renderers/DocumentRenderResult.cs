/*
 * Combines the page results with the build result. Success needs every page to succeed and the
 * build to succeed. Error details come from the first page that carries one, and otherwise from
 * the build.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Core.Documents.Renderers
{
    public class DocumentRenderResult
    {
        /// <summary>
        /// False while DocumentBuildResult is null, as after an early page failure, even if every
        /// listed page succeeded.
        /// </summary>
        public bool Success => PageResults?.All(pr => pr.Outcome == PageRenderOutcomes.Success) == true && (DocumentBuildResult?.Success ?? false);

        public Exception Exception => PageResults?.FirstOrDefault(pr => pr.Exception != null)?.Exception ?? DocumentBuildResult?.Exception;

        public string HumanReadableException => PageResults?.FirstOrDefault(pr => pr.HumanReadableException != null)?.HumanReadableException ?? DocumentBuildResult?.HumanReadableException;

        public DocumentBuildResult DocumentBuildResult { get; set; }

        public List<PageRenderResult> PageResults { get; } = [];
    }
}
