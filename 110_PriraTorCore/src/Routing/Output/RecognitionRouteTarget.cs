/*
 * An IRouteTarget that points output at a recognition route. The name and target folder come from
 * that route, and every other naming and copy option comes from the matched rule. Properties are
 * computed on each read, so placeholders are re-evaluated every time.
 */
using AppContext = PriraTor.Core.Common.AppContext;
using PriraTor.Configuration.Models;
using PriraTor.Core.Settings;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Routing.Output;

public class RecognitionRouteTarget(RouteRuleConfiguration rule, RouteConfiguration recognition_route, PlaceholderReplacer placeholder_replacer, AppContext app_context, ILogger logger) : IRouteTarget
{
    private readonly RouteRuleConfiguration _rule = rule;
    private readonly RouteConfiguration _recognitionRoute = recognition_route;
    private readonly AppContext _appContext = app_context;
    private readonly PlaceholderReplacer _placeholderReplacer = placeholder_replacer;
    /// <summary>
    /// A separate replacer is built for the recognition route, so the target folder expands with
    /// that route's placeholders, not the current document's.
    /// </summary>
    private readonly PlaceholderReplacer _targetPlaceholderReplacer = new RoutePlaceholderReplacerFactory(app_context, logger).Create(recognition_route);

    public string Name => _recognitionRoute.Name;
    public NamingConflictActions ExistingFileAction => _rule.ExistingFileAction;
    /// <summary>
    /// The source path is expanded through RouteDefaultValues, then its placeholders are replaced
    /// on every access.
    /// </summary>
    public string TargetFolder => _targetPlaceholderReplacer.Replace(new RouteDefaultValues(_appContext).ExpandSourcePathOrDefault(_recognitionRoute.SourcePath));
    /// <summary>
    /// Unlike TargetFolder, this uses the document's replacer.
    /// </summary>
    public string OutputOriginalFolder => _placeholderReplacer.Replace(_rule.OutputOriginalFolder);
    public bool OutputIncludeSubfolders => _rule.OutputIncludeSubfolders;
    public bool RecreateImportSubDirectories => _rule.RecreateImportSubDirectories;
    public bool OutputCopyOfWorkingTif => _rule.OutputCopyOfWorkingTif;
    public bool OutputOriginalDocument => _rule.OutputOriginalDocument;
    public bool RetainOriginalFilename => _rule.RetainOriginalFilename;
    public bool OutputCopyOfDocument => _rule.OutputCopyOfDocument;
    public bool OutputImportedIndexFile => _rule.OutputImportedIndexFile;
}
