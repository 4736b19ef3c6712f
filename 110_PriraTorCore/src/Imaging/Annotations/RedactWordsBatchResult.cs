/*
 * Options and result types for word search-and-redact, plus helpers in SearchAndRedactUtil.
 * ApplyAutomaticRedactions turns each configured search into a SearchProfile covering all pages,
 * with its colour mapped and an optional connector filter from the factory. It packs these
 * profiles with the given options into RedactWordsOptions and hands page processing to
 * MarkupUtil.ApplyRedactionsToPages. Any exception becomes a batch result carrying only the
 * message. RedactWordsBatchResult totals snippets and words across pages, and
 * SearchProfile.SearchPatterns turns a plain-text pattern into a list of escaped regex terms.
 */
using Microsoft.Extensions.Logging;
using System.Drawing;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Images.Drarivan;
using PriraTor.Ocr;
using PriraTor.Recognition.Text;
using PriraTor.Core.Documents.ImportRendering.Images;

namespace PriraTor.Core.Imaging.Annotations;

public class RedactWordsBatchResult
{
    public List<PageRedactionResult> Pages { get; init; } = [];
    /// <summary>
    /// Pages with null RedactedSnippets count as zero; two pages with 2 and 3 snippets give 5.
    /// </summary>
    public int RedactedSnippetsCount => Pages.Sum(page => page.RedactedSnippets?.Count ?? 0);
    /// <summary>
    /// Adds the word counts of every snippet on every page. Example: one page with snippets of 1
    /// and 2 words and a page with null snippets give 3.
    /// </summary>
    public int RedactedWordsCount => Pages.Sum(page => page.RedactedSnippets?.Sum(snippet => snippet.RedactedWords.Count) ?? 0);
    public bool UserCancelled { get; init; }
    /// <summary>
    /// Success depends on ErrorMessage alone, so a batch with UserCancelled set can still report
    /// Succeeded.
    /// </summary>
    public bool Succeeded => string.IsNullOrEmpty(ErrorMessage);
    public string ErrorMessage { get; init; } = string.Empty;
}

public class RedactWordsOptions
{
    public required IReadOnlyList<SearchProfile> SearchProfiles { get; init; }
    public required OcrRecognitionOptions RecognitionOptions { get; init; }
    public ExtractPdfTextModes ExtractPdfTextMode { get; init; }
    public bool BrandAnnotations { get; init; }
    public bool AllowBrandingInColour { get; init; }
    public required bool BrandAsOpaque { get; init; }
    public required ImageSaveOptions ImageSaveOptions { get; init; }
    public required IItemProgressFactory ItemProgressFactory { get; init; }
}

public class RedactWordsResult
{
    public required RedactWordsOutcome Outcome { get; init; }
    public List<PatternRedactionResult> Redactions { get; init; } = [];
    public string ErrorMessage { get; init; } = string.Empty;
}

public static class SearchAndRedactUtil
{
    public const string NOT_LICENSED_MESSAGE = "This workstation is not licensed to run compliance search";

    /// <summary>
    /// Returns true when licensed; otherwise it raises a warning notification and returns false,
    /// and the caller must act on that result.
    /// </summary>
    public static bool EnsureLicensed(Common.AppContext app_context, Common.Notifications.IEventNotifier event_notifier)
    {
        if (app_context.License.LicensedForComplianceSearch)
        {
            return true;
        }

        event_notifier.NotifyWarning(new Common.Notifications.NotificationEvent(NOT_LICENSED_MESSAGE, "Not licensed for Compliance Search"));
        return false;
    }

    public static OcrRecognitionOptions CreateRecognitionOptions(string ocr_language)
    {
        return new OcrRecognitionOptions
               {
                   CharacterSetLanguage = ocr_language,
                   CharacterSets = OcrCharacterSets.Zone,
                   FillingMethod = OcrFillingMethods.SingleColumnText,
                   PerformanceTradeoff = OcrPerformanceTradeoffs.ImprovedAccuracy,
                   RejectionCharacter = "~",
               };
    }

    /// <summary>
    /// Any value not listed falls back to red, the same as RedactColour.Red.
    /// </summary>
    public static Color ColorFromRedactColour(RedactColour redact_colour) => redact_colour switch
                                                                             {
                                                                                 RedactColour.Black => Color.Black,
                                                                                 RedactColour.Blue => Color.Blue,
                                                                                 RedactColour.Cyan => Color.Cyan,
                                                                                 RedactColour.Green => Color.Green,
                                                                                 RedactColour.Magenta => Color.Magenta,
                                                                                 RedactColour.Red => Color.Red,
                                                                                 RedactColour.White => Color.White,
                                                                                 RedactColour.Yellow => Color.Yellow,
                                                                                 _ => Color.Red
                                                                             };

    public static RedactWordsBatchResult ApplyAutomaticRedactions(IReadOnlyList<RedactionSourcePage> source_pages,
                                                                  AutoRedactWordsOptions options,
                                                                  ImageSaveOptions image_save_options,
                                                                  IItemProgressFactory item_progress_factory,
                                                                  IPatternRedactionResultFilterFactory pattern_redaction_result_filter_factory,
                                                                  Ocr.IOcrImageOptimiser image_optimiser,
                                                                  Core.Abstractions.IMemoryServices memory_services,
                                                                  ILogger logger)
    {
        try
        {
            List<SearchProfile> search_profiles = new();
            // A null RedactionSearches list is treated as empty, so ApplyRedactionsToPages still
            // runs with no profiles.
            foreach (var search in options.RedactionSearches ?? [])
            {
                search_profiles.Add(new SearchProfile
                                    {
                                        Name = search.Name,
                                        Pages = RedactPages.AllPages,
                                        Colour = ColorFromRedactColour(search.Colour),
                                        IsRegex = search.IsRegex,
                                        Pattern = search.SearchText,
                                        ReasonCode = search.ReasonCode,
                                        PatternResultFilter = pattern_redaction_result_filter_factory.CreateOrNull(search)
                                    });
            }
            
            return MarkupUtil.ApplyRedactionsToPages(new RedactWordsOptions
                                                     {
                                                       AllowBrandingInColour = options.AllowBrandingInColour,
                                                       BrandAnnotations = options.BrandAnnotations,
                                                       BrandAsOpaque = options.ForceOpaqueBackground,
                                                       ExtractPdfTextMode = options.ExtractPdfTextMode,
                                                       ImageSaveOptions = image_save_options,
                                                       ItemProgressFactory = item_progress_factory,
                                                       RecognitionOptions = options.RecognitionOptions,
                                                       SearchProfiles = search_profiles
                                                   }, source_pages, -1, image_optimiser, memory_services, logger);
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
            // Only the exception message is kept; Pages stays empty and UserCancelled stays false.
            return new RedactWordsBatchResult { ErrorMessage = ex.Message };
        }
    }
}

public class SearchProfile
{
    public required string Name { get; init; }
    public required RedactPages Pages { get; init; }
    public required Color Colour { get; init; }
    public required string Pattern { get; init; }
    public required bool IsRegex { get; init; }
    public required string ReasonCode { get; init; }
    public IPatternRedactionResultFilter? PatternResultFilter { get; init; }

    /// <summary>
    ///     The terms being searched for
    /// </summary>
    public List<string> SearchPatterns
    {
        get
        {
            // A plain pattern is cut into literal terms: runs of two or more spaces become one
            // space, the text is split on commas, each part is trimmed of spaces only, and each
            // part is regex-escaped. Example: "John  Smith, A.B" gives "John\ Smith" and "A\.B".
            if (!IsRegex)
            {
                // Remove excess spaces and split by comma
                // add escaping and trim spaces from each
                return System.Text.RegularExpressions.Regex.Replace(Pattern, " {2,}", " ")
                              .Split(',')
                              .Select(word => System.Text.RegularExpressions.Regex.Escape(word.Trim(' ')))
                              .ToList();
            }

            // A regex pattern is passed through whole as a single term, and its commas are not
            // split.
            return [Pattern];
        }
    }
}
