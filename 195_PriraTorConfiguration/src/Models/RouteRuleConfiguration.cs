/*
 * Defines one routing rule: the include and exclude keywords with their minimum match counts, and
 * how matched output is named, written, emailed, redacted or PDF-protected. DefaultList supplies
 * the single UNMATCHED rule that RouteConfiguration starts with. DeepClone gives a copy its own
 * keyword lists, option array, connector profiles and redaction searches. CloneAsNew builds on
 * DeepClone and then calls CloneAsNew on each copied output connector profile.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Configuration.Models
{
    public sealed class RouteRuleConfiguration : IDeepCloneable<RouteRuleConfiguration>, ICloneAsNew<RouteRuleConfiguration>
    {
        public bool DisableRule { get; set; }
        public string BaseFileName { get; set; } = string.Empty;
        public string EmailSubject { get; set; } = "PriraTor Routing Error Notification";
        public string EmailTextBody { get; set; } = string.Empty;
        public string EmailToAddress { get; set; } = string.Empty;
        public List<string> ExcludeKeyWords { get; set; } = new List<string>();
        public int ExcludeMinMatch { get; set; }
        public NamingConflictActions ExistingFileAction { get; set; } = NamingConflictActions.AddVersionSuffix;
        public bool FastOpenPdf { get; set; } = false;
        public bool IncludeImageAsEmailAttachment { get; set; } = true;
        public List<string> IncludeKeyWords { get; set; } = new List<string>();
        public int IncludeMinMatch { get; set; } = 0;
        public string Name { get; set; } = string.Empty;
        public int OcrEndPage { get; set; }
        public int OcrStartPage { get; set; }
        public string OcrPageSizeLessThan { get; set; } = "(none)";
        public List<OutputConnectorProfileConfiguration> OutputConnectorProfiles { get; set; } = new List<OutputConnectorProfileConfiguration>();
        public bool OutputCopyOfDocument { get; set; }
        public bool OutputCopyOfWorkingTif { get; set; }
        public OutputFileTypes OutputFileType { get; set; }
        public bool OutputImportedIndexFile { get; set; } = false;
        public bool OutputIncludeSubfolders { get; set; } = true;
        public bool OutputOriginalDocument { get; set; } = false;
        public bool OutputOriginalDocumentOnly { get; set; } = false;
        public PathSetting OutputOriginalFolder { get; set; } = PathSetting.Empty;
        /// <summary>
        /// A two-element array defaulting to true, false. DeepClone copies it with ToArray, so
        /// setting a flag on a clone leaves the source's array unchanged.
        /// </summary>
        public bool[] OutputOption { get; set; } = new bool[] { true, false };
        public List<RedactWordSearchConfiguration> OutputRedactWordSearches { get; set; } = new List<RedactWordSearchConfiguration>();
        public PdfFormats PdfFormat { get; set; } = PdfFormats.Pdf1_4;
        /// <summary>
        /// DeepClone does not reassign the two password settings, so a clone keeps the values the
        /// memberwise copy gave them.
        /// </summary>
        public SecretSetting PdfOwnerPassword { get; set; } = SecretSetting.Empty;
        public SecretSetting PdfUserPassword { get; set; } = SecretSetting.Empty;
        public bool PassThruPdfDocumentMetadata { get; set; }
        public bool PassThruPdfPages { get; set; }
        public bool UsePdfProtection { get; set; }
        public bool RecreateImportSubDirectories { get; set; } = false;
        public bool RetainOriginalFilename { get; set; } = false;
        public PathSetting TargetPath { get; set; } = PathSetting.Empty;
        public bool UseTextSearchablePdf { get; set; } = false;

        /// <summary>
        /// Builds a new list and a new rule on each call, so every caller gets its own rule object
        /// and none is shared between routes.
        /// </summary>
        public static List<RouteRuleConfiguration> DefaultList()
        {
            var unmatched = new RouteRuleConfiguration();
            // Matches the default RouteConfiguration.CurrentRuleName, so CurrentRule finds this
            // rule on a newly created route.
            unmatched.Name = "UNMATCHED";
            return new List<RouteRuleConfiguration>() { unmatched };
        }

        public RouteRuleConfiguration DeepClone()
        {
            var clone = (RouteRuleConfiguration)MemberwiseClone();
            clone.ExcludeKeyWords = ExcludeKeyWords.ToList();        // simple list of string - shallow copy OK
            clone.IncludeKeyWords = IncludeKeyWords.ToList();
            // Each connector profile and redaction search is deep-cloned into a new list. The
            // clone can then edit them without touching the source rule.
            clone.OutputConnectorProfiles = OutputConnectorProfiles.Select(profile => profile.DeepClone()).ToList();
            clone.OutputOption = OutputOption.ToArray();               // simple list of bool - shallow copy OK
            clone.OutputRedactWordSearches = OutputRedactWordSearches.Select(profile => profile.DeepClone()).ToList();
            return clone;
        }

        /// <summary>
        /// Works only on the deep copy, so the CloneAsNew calls below reach the copy's connector
        /// profiles and never those of this rule. This rule itself is left unchanged.
        /// </summary>
        public RouteRuleConfiguration CloneAsNew()
        {
            RouteRuleConfiguration clone = DeepClone();

            clone.OutputConnectorProfiles.ForEach(profile =>
            {
                profile.CloneAsNew();
            });

            return clone;
        }

    }
}
