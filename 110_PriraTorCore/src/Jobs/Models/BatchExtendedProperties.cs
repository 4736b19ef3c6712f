/*
 * Extra per-batch data: visited page Guids, output values and a fixed page count the user gave at
 * prompts, the combined output file path and per-page image density details.
 */
using System;
using System.Collections.Generic;
using PriraTor.Documents;
using PriraTor.Core.Documents.Imaging;
using PriraTor.Core.Jobs.Contexts;

namespace PriraTor.Core.Jobs.Models
{
    public class BatchExtendedProperties : IBatchExtendedProperties
    {
        public HashSet<Guid> VisitedPages { get; set; }

        public UserPromptedJobOutputValues UserPromptedJobOutputValues { get; set; }
        public int? UserPromptedFixedPageCount { get; set; }

        public string CombinedOutputFilePath { get; set; }

        public FilePageReferenceDictionary<ImageDensityDetails> ImageDensityDetails { get; set; }

        /// <summary>
        /// Both collections start empty so callers can add to them at once; the prompted values and
        /// output path stay null.
        /// </summary>
        public static IBatchExtendedProperties CreateEmpty()
        {
            return new BatchExtendedProperties
            {
                VisitedPages = new HashSet<Guid>(),
                ImageDensityDetails = new FilePageReferenceDictionary<ImageDensityDetails>()
            };
        }
    }
}
