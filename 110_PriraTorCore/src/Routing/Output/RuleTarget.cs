/*
 * Exposes a RouteRuleConfiguration through IRouteTarget. Most properties pass rule settings
 * straight through. The two folder properties run their values through the PlaceholderReplacer on
 * every read, and nothing is cached.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Settings;
using PriraTor.Placeholders;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Routing.Output;

/// <summary>
/// Provides properties for the rule destination
/// </summary>
public class RuleTarget : IRouteTarget
{
	private readonly RouteRuleConfiguration _rule;
	private readonly AppContext _appContext;
	private readonly PlaceholderReplacer _placeholderReplacer;

	/// <summary>
	/// The placeholder replacer and app context are kept only to resolve the folder paths when they
	/// are read.
	/// </summary>
	public RuleTarget(RouteRuleConfiguration rule, PlaceholderReplacer placeholder_replacer, AppContext app_context)
	{
		_rule = rule;
		_placeholderReplacer = placeholder_replacer;
		_appContext = app_context;
	}

	/// <inheritdoc />
	public string Name => _rule.Name;

	/// <inheritdoc />
	public NamingConflictActions ExistingFileAction => _rule.ExistingFileAction;

	/// <summary>
	/// RouteDefaultValues first expands the rule's TargetPath or substitutes a default, and
	/// placeholders are then replaced in that result. A new RouteDefaultValues is created on every
	/// read, so repeated reads evaluate the path again.
	/// </summary>
	public string TargetFolder => _placeholderReplacer.Replace(new RouteDefaultValues(_appContext).ExpandTargetPathOrDefault(_rule.TargetPath));

	/// <inheritdoc />
	public string OutputOriginalFolder => _placeholderReplacer.Replace(_rule.OutputOriginalFolder);

	/// <inheritdoc />
	public bool OutputIncludeSubfolders => _rule.OutputIncludeSubfolders;

	/// <inheritdoc />
	public bool RecreateImportSubDirectories => _rule.RecreateImportSubDirectories;

	/// <inheritdoc />
	public bool OutputCopyOfWorkingTif => _rule.OutputCopyOfWorkingTif;

	/// <inheritdoc />
	public bool OutputOriginalDocument => _rule.OutputOriginalDocument;

	/// <inheritdoc />
	public bool RetainOriginalFilename => _rule.RetainOriginalFilename;

	/// <inheritdoc />
	public bool OutputCopyOfDocument => _rule.OutputCopyOfDocument;

	/// <inheritdoc />
	public bool OutputImportedIndexFile => _rule.OutputImportedIndexFile;
}
