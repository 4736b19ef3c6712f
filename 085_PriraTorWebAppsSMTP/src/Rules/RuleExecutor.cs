/*
 * Applies an ordered rule list to a received message. Execute loads the stored message into a
 * temporary file and parses it with MimeKit, then tests the rules in order; the first rule whose
 * conditions match has its action run and ends the loop, and no match gives an inconclusive
 * result. When the runner says an action consumes quota, the quota for the message's SMTP host is
 * checked first, and an unknown device is registered. After the run, a capture is recorded when
 * the result is flagged as one. Exceptions from the quota check or the action become a
 * permanent-failure result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Capture;
using PriraTor.WebApps.Capture.Devices;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.SMTP.Storage;
using MediatR;
using MimeKit;
using Serilog;

namespace PriraTor.WebApps.SMTP.Rules;

public class RuleExecutor : IRuleExecutor
{
    private readonly IFileSystem _fileSystem;
    private readonly IMessageStore _messageStore;
    private readonly IActionRunnerFactory _actionRunnerFactory;
    private readonly IConditionRunnerFactory _conditionRunnerFactory;
    private readonly ICaptureFacade _capture;
    private readonly ICaptureDevicesService _deviceService;
    private readonly IMediator _mediator;
    private readonly ILogger _logger = Log.ForContext<RuleExecutor>();

    public RuleExecutor(IFileSystem fileSystem, IMessageStore messageStore,
        IActionRunnerFactory actionRunnerFactory, IConditionRunnerFactory conditionRunnerFactory,
        ICaptureFacade capture, ICaptureDevicesService deviceService, IMediator mediator)
    {
        _fileSystem = fileSystem;
        _messageStore = messageStore;
        _actionRunnerFactory = actionRunnerFactory;
        _conditionRunnerFactory = conditionRunnerFactory;
        _capture = capture;
        _deviceService = deviceService;
        _mediator = mediator;
    }
    
    public async Task<RuleResult> Execute(ReceivedMessage message, IRuleContext context, CancellationToken cancellationToken)
    {
        _logger.Debug("Executing rules for message {messageId}", message.Id);
        // Parsed once, then shared by every rule's conditions and by the action.
        var mime = await loadMessage(message.Id, cancellationToken);

        // Order matters: only the first matching rule runs its action, and later rules are not
        // tested.
        foreach (var rule in context.Rules)
        {
            _logger.Debug("Checking match for rule {ruleId}", rule.Id);
            var match = await getMatchResults(rule, message, mime);

            if (!match.IsMatch)
            {
                _logger.Debug("Rule {ruleId} did not match", rule.Id);
                _logger.Verbose("Rule: {@rule}", rule);
            }
            else
            {
                _logger.Debug("Rule {ruleId} matched for message {messageId}", rule.Id, message.Id);
                var result = await runRuleAction(message, rule, mime, cancellationToken);

                return RuleResult.Executed(match, result);
            }
        }
        
        return RuleResult.Inconclusive();
    }

    private async Task<IActionResult> runRuleAction(ReceivedMessage message, IRule rule, MimeMessage mime, CancellationToken cancellationToken)
    {
        _logger.Debug("Running action for rule {ruleId}", rule.Id);
        
        var actionRunner = _actionRunnerFactory.Create(rule.Action);
        // Neither metadata nor message metadata is added, so the action receives an empty metadata
        // collection.
        var actionContext = ActionContextBuilder.ForMessage(message, mime)
            .Build();
        IActionResult actionResult;
        
        try
        {
            // Kept inside the try block so that exceptions from the quota check or the device
            // service also become an Unhandled result.
            if (await actionRunner.ConsumesQuota(rule.Action))
            {
                _logger.Debug("Action consumes capture quota. Checking if quota is available for use");
                if (!await hasQuota(message))
                {
                    _logger.Warning($"Quota for message {message.Id} not available. Returning insufficient quota response");
                    // Returned before Run, so the action does not execute and no capture is
                    // recorded.
                    return ActionResult.InsufficientQuota(rule.Action);	
                }

                _logger.Debug("Quota has available capacity. Running action");
            }
            else
            {
                _logger.Debug("Quota not required for action {action}", rule.Action);
            }
            
            actionResult = await actionRunner.Run(rule.Action, actionContext, cancellationToken);
        }
        catch (Exception e)
        {
            _logger.Warning(e, "Rule action {actionId} failed to execute successfully", rule.Id);
            return ActionResult.Unhandled(e);
        }
        
        _logger.Debug("Recording quota consumption based on result");
        // Outside the try block, so exceptions while recording a capture propagate to the caller
        // of Execute.
        if (actionResult.IsCapture)
        {
            await recordCapture(message);
        }
        
        _logger.Debug("Rule action {actionId} executed. Returning response", rule.Id);
        return actionResult;
    }

    private async Task recordCapture(ReceivedMessage message)
    {
        // Looks the device up again by host; for quota-consuming actions, hasQuota may have just
        // registered it.
        var device = await getCaptureDevice(message.Summary.Host);
        await _capture.RecordCapture(device.Id, "system");
    }

    private async Task<bool> hasQuota(ReceivedMessage message)
    {
        var host = message.Summary.Host;
        _logger.Debug("Getting id for smtp device with host {host}", host);
        var device = await getCaptureDevice(host);

        // An unknown host is registered as an "smtp" device. A failed registration counts as no
        // quota.
        if (device is null)
        {
            _logger.Debug("SMTP Device at {host} not found. Attempting to register", host);
            device = await _deviceService.Register(host, "smtp");
            if (device is null)
            {
                _logger.Warning("Failed to register device. Unable to capture");
                return false;
            }
        }

        _logger.Debug("Checking if device {deviceId} can capture", device.Id);
        var canCapture = await _capture.CanCapture(device.Id);
        _logger.Debug("Device {deviceId} can capture: {canCapture}", device.Id, canCapture);

        return canCapture;
    }

    private async Task<IDevice> getCaptureDevice(string host)
    {
        return await _deviceService.ForSerial(host, "smtp");
    }

    /// <summary>
    /// With the Or operator, once a condition matches, the remaining conditions are recorded as
    /// NotRun without being evaluated. Other operators evaluate every condition. Example: Or over
    /// [false, true, anything] gives Unmatched, Matched, NotRun and a match; And over [true, false,
    /// true] runs all three and does not match. A rule with no conditions never matches, because
    /// IsMatch is only set inside the loop.
    /// </summary>
    private async Task<MatchResults> getMatchResults(IRule rule, ReceivedMessage message, MimeMessage mime)
    {
        var results = new List<ConditionResult>();
        var response = new MatchResults { RuleId = rule.Id };

        _logger.Debug("Checking conditions for rule {ruleId}", rule.Id);
        foreach (var condition in rule.Conditions)
        {
            _logger.Debug("Checking condition {@condition}", condition);
            if (response.IsMatch && rule.Conditions.Operator is MatchOperator.Or)
            {
                _logger.Debug("Condition not tested, as rule already matched");
                results.Add(new ConditionResult
                {
                    Match = ConditionMatch.NotRun
                });
                continue;
            }

            var match = await matches(condition, message, mime);
            _logger.Debug("Condition run and was {match}", match ? "matched" : "unmatched");
            results.Add(new ConditionResult
            {
                Match = match ? ConditionMatch.Matched : ConditionMatch.Unmatched
            });

            _logger.Debug("Updating condition result, and checking remainder");
            updateMatchStatus(response, results, rule.Conditions);
        }

        response.Results = results;
        _logger.Debug("Conditions for {ruleId} tested, returning to caller", rule.Id);
        _logger.Verbose("Response: {@response}", response);

        return response;
    }

    /// <summary>
    /// Recomputed from all results so far after each evaluated condition. NotRun entries appear
    /// only after an Or rule has matched, so Any stays true for them.
    /// </summary>
    private void updateMatchStatus(MatchResults response, System.Collections.Generic.List<ConditionResult> results, IConditions ruleConditions)
    {
        response.IsMatch = ruleConditions.Operator switch
        {
            MatchOperator.Or => results.Any(r => r.Match is ConditionMatch.Matched),
            _ => results.All(r => r.Match is ConditionMatch.Matched)
        };
    }

    private async Task<bool> matches(ICondition condition, ReceivedMessage message, MimeMessage mime)
    {
        return await _conditionRunnerFactory.Create(condition).Run(message, mime);
    }

    /// <summary>
    /// GetTempFileName creates an empty file, so Truncate opens it. DeleteOnClose removes the file
    /// when the using block disposes the stream.
    /// </summary>
    private async Task<MimeMessage> loadMessage(Guid messageId, CancellationToken cancellationToken)
    {
        _logger.Debug("Loading message {messageId} from repository", messageId);
        using (var fs = _fileSystem.FileStream.Create(_fileSystem.Path.GetTempFileName(), FileMode.Truncate, 
                   FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose))
        {
            await _messageStore.Read(messageId, fs, cancellationToken);
            // The store's write leaves the position at the end; rewinding lets MimeKit parse from
            // the start.
            fs.Position = 0;
            
            return MimeMessage.Load(fs, cancellationToken);
        }
    }
}
