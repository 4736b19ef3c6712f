using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.IndexerGroups;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;

/// <summary>
/// Evaluates the configured conditions against placeholder values resolved for the current page,
/// file, item and user, then branches inside or past the block.
/// </summary>
public class ConditionProcessorStageV2Executor : StageExecutorBase<ConditionProcessorStage>
{
	private readonly IProfileService _profileService;
	private readonly IActionLocator _actionLocator;
	private readonly IFileStorageService _fileStorage;
	private readonly IndexingReadContext _indexingReadModel;
	private readonly IPageLocator<IPage> _pageLocator;
	private readonly SettingsModel _settingsModel;
	private readonly ILogger<ConditionProcessorStageV2Executor> _logger;

	public ConditionProcessorStageV2Executor(IActionLocator actionLocator, IProfileService profileService, IFileStorageService fileStorage, IndexingReadContext indexingReadModel, IPageLocator<IPage> pageLocator, SettingsModel settingsModel, ILogger<ConditionProcessorStageV2Executor> logger)
	{
		_actionLocator = actionLocator;
		_profileService = profileService;
		_fileStorage = fileStorage;
		_indexingReadModel = indexingReadModel;
		_pageLocator = pageLocator;
		_settingsModel = settingsModel;
		_logger = logger;
	}

	public override async Task<ProcessorStageV2Result> Execute(ConditionProcessorStage configuration, ProcessorStageV2Context context, System.Threading.CancellationToken cancellationToken)
	{
		// unconditionally grab the page
		var page = _pageLocator.GetPage(context.PageId);
		
		// unconditionally grab the file
		var file = await _fileStorage.Get(context.FileId, default);
		
		// unconditionally grab the filter
		var filterHelper = await GetFilterHelper(context, file, page);
		
		// the condition result
		// this'll eventually be the result status of our stage
		bool result = false;

		// initial count
		int count = 1;

		// informative
		_logger.LogInformation("Condition operator: {0}", configuration.ConditionOperator);

		// go through the list of conditions
		foreach( var conditionCheck in configuration.Conditions)
		{
			// informative
			_logger.LogInformation("Condition #{0} starting execution", count);

			// process the condition
			result = await processCondition(conditionCheck, filterHelper, configuration.FailIfConditionImpossible);

			// execute based on the result and operator
			if (result && configuration.ConditionOperator.Equals("or", StringComparison.InvariantCultureIgnoreCase))
			{
				result = true;

				break;
			}

			// let's shortcut this loop
			if (result == false && configuration.ConditionOperator.Equals("and", StringComparison.InvariantCultureIgnoreCase))
			{
				result = false;

				break;
			}

			// informative
			_logger.LogInformation("Condition #{0} result is {1}", count, result);

			// increase the count
			count += 1;
		}

		// do we have a result?
		if (result)
		{
			// informative
			_logger.LogInformation("Conditions have passed, moving to next stage inside condition");
			
			// On success the next enabled stage after this one is chosen, which is the first stage
			// inside the block.
			return new ProcessorStageV2Result()
			{
				Status = ResultStatus.Continue,
				StageName = configuration.Alias,
				NextStage = _actionLocator.For(context.ActionId)
					.Stages
					.Where(s => !s.Disabled)
					.SkipWhile(s => s.Id != context.StageId)
					.Skip(1)
					.FirstOrDefault()
					?.Id
			};
		}
		else
		{
			// let's find the ConditionEnd stage
			var actionConfig = _actionLocator.For(context.ActionId);
			// Cascade is read from the stored stage found by id rather than from the configuration
			// argument.
			var currentStage = actionConfig.Stages.FirstOrDefault(s => s.Id == context.StageId);
			// The matching end marker is the first ConditionEnd whose ConditionStageId equals this
			// stage's id; if none exists the branches below dereference null.
			var currentConditionEndStage = actionConfig.Stages.Where(s => s is ConditionEndProcessorStage &&
					((ConditionEndProcessorStage)s).ConditionStageId == context.StageId)
				.Cast<ConditionEndProcessorStage>()
				.FirstOrDefault();
			
			// if the condition doesn't cascade, move to the next stage
			// otherwise move to the ConditionEnd
			if (currentStage.Cascade == false)
			{
				// Without cascade the stages inside the block and the marker itself are skipped;
				// with stages A, Cond, B, End, C this jumps to C.
				var nextStageId = actionConfig.Stages
					.Where(s => !s.Disabled)
					.SkipWhile(s => s.Id != currentConditionEndStage.Id)
					.Skip(1)
					.FirstOrDefault()
					?.Id;

                _logger.LogInformation("Conditions have failed, moving to stage after condition end or condition end if its the last stage");

                // When the marker is the last enabled stage there is nothing after it, so the
                // marker's own id is used instead.
                return new ProcessorStageV2Result()
				{
					Status = ResultStatus.Completed,
					StageName = configuration.Alias,
					NextStage = nextStageId ?? currentConditionEndStage.Id
				};
			}
			else
			{
				_logger.LogInformation("Conditions have failed, skipping to condition end");

                // With cascade the marker runs next, and its own executor then continues to the
                // stage after it.
                return new ProcessorStageV2Result
				{
					Status = ResultStatus.Completed,
					StageName = configuration.Alias,
					NextStage = currentConditionEndStage.Id
				};
			}
		}
	}

	/// <summary>
	/// Resolves placeholders in both sides before comparing; an empty or null side becomes an empty
	/// string and is never sent to the filter.
	/// </summary>
	private async Task<bool> processCondition(ConditionCheck condition, FilterHelper filter, bool failIfImpossible = false)
	{
		_logger.LogDebug("Processing condition input");

		// take the input and runtime process it until its a clean filter
		var input = string.IsNullOrEmpty(condition.Input) ? "" : (string)await filter.Process(condition.Input);

		// informative
		_logger.LogInformation("Condition input value: " + input);

		_logger.LogDebug("Processing condition target");

		// take the target and runtime process it until its a clean filter
		var target = string.IsNullOrEmpty(condition.Target) ? "" : (string)await filter.Process(condition.Target);

		// informative
		_logger.LogInformation("Condition target value: " + target);

		_logger.LogInformation("Comparing condition input and target for operator " + condition.Operator);

		// based on the operator, we need to evaluate these conditions appropriately
		switch (condition.Operator)
		{
			// Equality compares as numbers when both sides parse, so "1.0" equals "1"; otherwise
			// the comparison is ordinal and case-sensitive.
			case "==":
			{
				// compare as numbers when both parse, otherwise as strings
				if (this.checkForNumberComparison(input, target, out decimal parsedInput, out decimal parsedTarget))
				{
					return parsedInput == parsedTarget;
				}
				else
				{
					return string.Equals(input, target);
				}
			}
			case "!=":
			{
				// compare as numbers when both parse, otherwise as strings
				if (this.checkForNumberComparison(input, target, out decimal parsedInput, out decimal parsedTarget))
				{
					return parsedInput != parsedTarget;
				}
				else
				{
					return string.Equals(input, target) == false;
				}
			}
			// Ordering only has meaning for numbers; text goes to handleInvalidOperation, which
			// either throws or returns false.
			case ">":
			{
				// we assume that we're trying to do greater than comparison
				// only works if its a number comparison
				if (this.checkForNumberComparison(input, target, out decimal parsedInput, out decimal parsedTarget))
				{
					return parsedInput > parsedTarget;
				}
				else
				{
					return this.handleInvalidOperation(failIfImpossible, condition.Operator);
				}
			}
			case ">=":
			{
				// we assume that we're trying to do greater than or equals comparison
				// only works if its a number comparison
				if (this.checkForNumberComparison(input, target, out decimal parsedInput, out decimal parsedTarget))
				{
					return parsedInput >= parsedTarget;
				}
				else
				{
					return this.handleInvalidOperation(failIfImpossible, condition.Operator);
				}
			}
			case "<":
			{
				// we assume that we're trying to do less than comparison
				// only works if its a number comparison
				if (this.checkForNumberComparison(input, target, out decimal parsedInput, out decimal parsedTarget))
				{
					return parsedInput < parsedTarget;
				}
				else
				{
					return this.handleInvalidOperation(failIfImpossible, condition.Operator);
				}
			}
			case "<=":
			{
				// we assume that we're trying to do less than or equals comparison
				// only works if its a number comparison
				if (this.checkForNumberComparison(input, target, out decimal parsedInput, out decimal parsedTarget))
				{
					return parsedInput <= parsedTarget;
				}
				else
				{
					return this.handleInvalidOperation(failIfImpossible, condition.Operator);
				}
			}
			// these are all string comparisons
			case "is null":
			{
				// return based on string emptyness
				return string.IsNullOrEmpty(input);
			}
			case "is not null":
			{
				// return based on string emptyness
				return string.IsNullOrEmpty(input) == false;
			}
			// Contains, StartsWith and EndsWith here are case-sensitive, and an empty target
			// always matches.
			case "like":
			{
				// return based on contains comparison
				return input.Contains(target);
			}
			case "not like":
			{
				// return based on not contains comparison
				return input.Contains(target) == false;
			}
			case "starts with":
			{
				// return based on string starts comparison
				return input.StartsWith(target);
			}
			case "ends with":
			{
				// return based on string ends comparison
				return input.EndsWith(target);
			}
			default:
			{
				// An unknown operator throws instead of returning false, which stops the stage.
				throw new ArgumentOutOfRangeException("Operator");
			}
		}
	}

	/// <summary>
	/// Chooses how an ordering operator on text fails: it throws when FailIfConditionImpossible is
	/// set and returns false otherwise.
	/// </summary>
	private bool handleInvalidOperation(bool failIfImpossible, string comparisonType)
	{
		if (failIfImpossible)
		{
			// informative
			_logger.LogWarning("Failing because unable to do " + comparisonType + " comparison on strings");

			// fail
			throw new InvalidOperationException("Unable to parse target or input as decimal");
		}
		else
		{
			// informative
			_logger.LogInformation("Unable to do " + comparisonType + " comparison on strings. Returning false");

			// return false
			return false;
		}
	}

	/// <summary>
	/// Returns true only when both sides parse as decimal under the current culture; the &amp;&amp;
	/// skips parsing the target when the input fails.
	/// </summary>
	private bool checkForNumberComparison(string input, string target, out decimal inputDecimal, out decimal targetDecimal)
	{
		// initialise
		targetDecimal = default;

		// try and do a tryparse for both
		var canTryNumericComparison = decimal.TryParse(input, out inputDecimal) && decimal.TryParse(target, out targetDecimal);

		if (canTryNumericComparison)
		{
			// informative
			_logger.LogDebug("Input values will be compared as numbers");
		}

		// return the result
		return canTryNumericComparison;
	}

	/// <summary>
	/// Builds the placeholder context from the user profile, metadata, file, frontends, action,
	/// stages, global settings and queued item.
	/// </summary>
	private async Task<FilterHelper> GetFilterHelper(ProcessorStageV2Context context, IFile file, IPage page = null)
	{
		// File metadata and path are only added when the file was found.
		var profile = await _profileService.GetSummary(context.UserId);

		var item = await GetItem(context.ItemId);

		var filterContext = new FilterContextBuilderFactory().Default()
			.AddUser(profile)
			.AddMetadata(context.Metadata)
			.AddFrontends(context.Frontends,getActionFrontends(context))
			.AddAction(_actionLocator.For(context.ActionId))
			.AddStages(context.Stages)
			.AddGlobalPlaceholders(_settingsModel)
			.AddItem(item, _settingsModel);

		if (file != null)
		{
			filterContext.AddFileMetadata(file.Metadata);
			filterContext.AddFilePath(file.Subject.Name);
		}

		if (page != null)
			filterContext.AddPage(page);

		return new FilterHelper(filterContext.Build());
	}

	/// <summary>
	/// Reads the item without tracking and with its queue and file included; returns null when the
	/// id is not found.
	/// </summary>
	private async Task<ItemDto> GetItem(Guid itemId)
	{
		return await _indexingReadModel
			.Items
			.AsNoTracking()
			.Include(i => i.Queue)
			.Include(i => i.File)
			.FirstOrDefaultAsync(y => y.Id == itemId);
	}

	private IEnumerable<IFrontEnd> getActionFrontends(ProcessorStageV2Context context)
	{
		return _actionLocator.For(context.ActionId)?.Frontends;
	}
}
