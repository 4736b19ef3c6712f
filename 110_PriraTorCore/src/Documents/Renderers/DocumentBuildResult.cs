/*
 * Outcome of one document build: a success flag, the path written, and any error as an exception
 * or as readable text.
 */
using System;

namespace PriraTor.Core.Documents.Renderers
{
    public class DocumentBuildResult
    {
        public bool Success { get; init; }

        public string OutputPath { get; set; }

        public Exception Exception { get; init; }

        public string HumanReadableException { get; init; }
    }
}
