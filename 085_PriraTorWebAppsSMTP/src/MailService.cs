/*
 * Accepts incoming mail and later sorts it with configured rules. Receiving records a Pending
 * message and its summary in the repository, then copies the raw content into the message store
 * under the returned id. A sweep gathers messages by status as a ProcessInclusion directs and
 * handles each in turn, so a failure on one message is logged and does not stop the rest. Handling
 * re-reads the message, checks that its status is included and its content is stored, builds rules
 * from the settings, runs them, maps the outcome to a new status and saves that status.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.SMTP;
using PriraTor.WebApps.SMTP.Rules;
using PriraTor.WebApps.SMTP.Rules.Actions;
using PriraTor.WebApps.SMTP.Rules.Conditions;
using PriraTor.WebApps.SMTP.Storage;
using PriraTor.WebApps.Util;
using Serilog;

namespace PriraTor.WebApps.SMTP;

public class MailService : IMailService
{
    private readonly IMessageRepository _repository;
    private readonly IMessageStore _messageStorage;
    private readonly IRuleExecutor _ruleExecutor;
    private readonly SettingsModel _settings;
    private readonly ILogger _logger = Log.ForContext<MailService>();

    public MailService(IMessageRepository repository, IMessageStore messageStorage, IRuleExecutor ruleExecutor, SettingsModel settings)
    {
        _repository = repository;
        _messageStorage = messageStorage;
        _ruleExecutor = ruleExecutor;
        _settings = settings;
    }
    
    /// <summary>
    /// Returns the repository's id, which is also the key for the stored content; the repository
    /// entry is written first, so content is stored only once that id exists.
    /// </summary>
    public async Task<Guid> ReceivedMessage(IIncomingMessage message, CancellationToken cancellationToken = default)
    {
        _logger.Debug("Recieved message. Saving to repository, and running on next sweep");
        
        ReceivedMessage received = new ReceivedMessage(DateTimeOffset.UtcNow, message.Summary);
        
        Guid createdId = await _repository.Create(received);

        // The whole message is buffered in memory; rewinding to position 0 is needed, or the store
        // would read from the end and write no bytes.
        using (MemoryStream ms = new MemoryStream())
        {
            await message.ReadAsync(ms);
            ms.Position = 0;
            await _messageStorage.Create(createdId, ms, cancellationToken);
        }

        _logger.Debug("Message {messageId} data stored ");
        
        _logger.Debug("Successfully received and stored message {messageId}");

        // The incoming message is disposed once its content has been copied, if it supports
        // disposal.
        if (message is IDisposable d)
        {
            d.Dispose();
        }

        return createdId;
    }

    /// <summary>
    /// A null inclusion becomes ProcessInclusion.Default, which takes only Pending messages. Lists
    /// are fetched before any message is handled, so a status change during the sweep does not add
    /// work to this pass; a message that fails transiently goes back to Pending and is picked up on
    /// the next sweep.
    /// </summary>
    public async Task ProcessAllPending(CancellationToken cancellationToken = default, ProcessInclusion inclusion = null)
    {
        inclusion = inclusion ?? ProcessInclusion.Default;
        
        var messages = new List<ReceivedMessage>();

        if (inclusion.Pending)
        {
            messages.AddRange(await _repository.GetAllPending());
        }

        if (inclusion.Failed)
        {
            messages.AddRange(await _repository.GetAllFailed());
        }
        if (inclusion.Held)
        {
            messages.AddRange(await _repository.GetAllHeld());
        }
        
        _logger.Debug("{count} messages pending sorting", messages.Count());

        foreach (ReceivedMessage message in messages)
        {
            _logger.Debug("Processing message {messageId}", message.Id);
            // Each message is handled in its own try, so a failure is logged and the loop moves
            // on.
            try
            {
                // The same inclusion is passed on, so a Held or Faulted message listed in this
                // sweep is not then rejected by ensureProcessible.
                await ProcessPending(message.Id, cancellationToken, inclusion);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Failed to process message {messageId}", message.Id);
            }
            
        }
    }

    /// <summary>
    /// On every path that returns normally, the message's status is written back to the repository,
    /// whether the rules matched, failed or threw.
    /// </summary>
    public async Task ProcessPending(Guid messageId, 
        CancellationToken cancellationToken = default,
        ProcessInclusion inclusion = null)
    {
        _logger.Debug("Processing message {messageId}", messageId);
        ReceivedMessage message = await _repository.GetById(messageId);

        // A message that is not processible is marked Faulted, and the rules are not run for it.
        if (!await ensureProcessible(message, inclusion, cancellationToken))
        {
            await failPermanent(message);
            await _repository.Update(message);
            return;
        }

        // Rules are rebuilt from the settings on every call, and Select is deferred, so each rule
        // is built only when the collection is enumerated; a configuration error surfaces at that
        // point.
        IRuleContext context = new RuleContext()
        {
            Rules = getRules()
        };

        try
        {
            var result = await _ruleExecutor.Execute(message, context, cancellationToken);

            await handleResult(message, result, cancellationToken);
        }
        catch (Exception e)
        {
            _logger.Error(e, "Rule execution failed. Marking as permanent failure");
            await failPermanent(message, e);
        }

        await _repository.Update(message);
    }

    /// <summary>
    /// Allows a message only if its status is one the inclusion asks for and its content still
    /// exists in the store. For example, a Faulted message with the default inclusion gives false,
    /// because Failed is false; other statuses such as Processed never pass.
    /// </summary>
    private async Task<bool> ensureProcessible(ReceivedMessage message, ProcessInclusion inclusion, CancellationToken cancellationToken)
    {
        inclusion = inclusion ?? ProcessInclusion.Default;

        bool isAllowed = message.Status switch
        {
            MailItemStatus.Pending => inclusion.Pending,
            MailItemStatus.Hold => inclusion.Held,
            MailItemStatus.Faulted => inclusion.Failed,
            _ => false
        };

        if (!isAllowed)
        {
            return false;
        }
        
        if (!await _messageStorage.Exists(message.Id, cancellationToken))
        {
            return false;
        }

        _logger.Debug("Message {messageId} is in a processible state", message.Id);
        return true;
    }

    /// <summary>
    /// No matching rule puts the message on Hold, so default sweeps skip it. A successful action
    /// ends as Processed or Removed and deletes the stored content, a transient failure returns the
    /// message to Pending, and a permanent failure marks it Faulted and keeps the content.
    /// </summary>
    private async Task handleResult(ReceivedMessage message, RuleResult result, CancellationToken cancellationToken)
    {
        if (!result.IsMatch)
        {
            message.Status = MailItemStatus.Hold;
            return;
        }

        switch (result.Action.Status)
        {
            case ActionStatus.Success:
                switch (result.Action.Resolution)
                {
                    case ActionResolution.Finished:
                        message.Status = MailItemStatus.Processed;
                        break;
                    case ActionResolution.Deleted:
                        message.Status = MailItemStatus.Removed;
                        break;
                    default:
                        // An unknown resolution still counts as finished, so the content is
                        // removed as well.
                        _logger.Warning("Cannot handle response resolution {resolution}", result.Action.Resolution);
                        message.Status = MailItemStatus.Processed;
                        break;
                }

                await tryRemoveMessage(message, cancellationToken);

                break;
            case ActionStatus.TransientFailure:
                message.Status = MailItemStatus.Pending;
                break;
            case ActionStatus.PermanentFailure:
                message.Status = MailItemStatus.Faulted;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// A failed delete is only logged, so the status already chosen stands and the caller saves it.
    /// </summary>
    private async Task tryRemoveMessage(ReceivedMessage message, CancellationToken cancellationToken)
    {
        try
        {
            await _messageStorage.Delete(message.Id, cancellationToken);
        }
        catch (Exception e)
        {
            _logger.Warning(e, "Failed to remove completed message {messageId}", message.Id);
        }
    }

    private IEnumerable<IRule> getRules()
    {
        return _settings.SMTPRules.Select(getRule);
    }

    /// <summary>
    /// Each configured condition becomes a SimpleCondition, an empty list becomes a single
    /// catch-all AllCondition, and any operator other than And combines them with Or.
    /// </summary>
    private IRule getRule(SmtpRule arg)
    {
        var conditions = new ConditionBuilder();

        if (arg.Conditions.Any())
        {
            foreach (SmtpCondition condition in arg.Conditions)
            {
                conditions.Add(getCondition(condition));
            }
        }
        else
        {
            _logger.Debug("No conditions configured. Interpreting as catch all");
            conditions.Add(new AllCondition());
        }

        if (arg.Operator == SmtpRuleOperator.And)
        {
            conditions.AsAnd();
        }
        else
        {
            conditions.AsOr();
        }

        return new Rule()
        {
            Id = arg.Id,
            Name = arg.Name,
            Description = arg.Description,
            Action = getAction(arg.Action),
            Conditions = conditions.Instance
        };
    }

    /// <summary>
    /// Maps stored action settings to action objects by runtime type. Guid.Parse throws on a
    /// QueueTypeId, or a non-blank QueueId, that is not a GUID, while a blank QueueId becomes null.
    /// An unknown type is logged, then throws.
    /// </summary>
    private IAction getAction(SmtpActionBase action)
    {
        switch (action)
        {
            case SmtpDeleteAction _:
                return new DeleteAction();
            case SmtpRelayAction relayAction:
                return new RelayAction()
                {
                    Host = relayAction.Host,
                    Username = relayAction.Username,
                    Password = relayAction.Password,
                    Port = relayAction.Port,
                    RequiresSsl = relayAction.RequiresSsl,
                    RequiresAuthentication = relayAction.RequiresAuthentication
                };
            case SmtpIndexingAction indexingAction:
                return new IndexingAction()
                {
                    PageId = indexingAction.PageId,
                    QueueId = !indexingAction.QueueId.IsNullOrWhitespace() ? Guid.Parse(indexingAction.QueueId) : null,
                    QueueTypeId = Guid.Parse(indexingAction.QueueTypeId),
                    QueueName = indexingAction.QueueName,
                    FileSelection = indexingAction.FileSelection
                };
            case SmtpAzureBlobAction azureBlobAction:
                return new AzureBlobAction()
                {
                    ExternalConnectionId = azureBlobAction.ExternalConnectionId,
                    Container = azureBlobAction.Container,
                    OutputDirectory = azureBlobAction.OutputDirectory,
                    FileSelection = azureBlobAction.FileSelection
                };
            default:
                _logger.Error("Action configuration {action} was not recognised", action);
                throw new ArgumentOutOfRangeException("action configuration was not recognised");
        }
    }

    /// <summary>
    /// Not is always false, so configured conditions are never negated.
    /// </summary>
    private ICondition getCondition(SmtpCondition condition)
    {
        return new SimpleCondition()
        {
            Item = getConditionItem(condition), 
            Constraint = getConditionConstraint(condition), 
            Value = condition.Value, 
            Not = false
        };
    }

    /// <summary>
    /// Matches maps to the constraint name "equals"; any constraint outside these four throws.
    /// </summary>
    private static string getConditionConstraint(SmtpCondition condition)
    {
        return condition.Constraint switch
        {
            SmtpConditionConstraint.Contains => "contains",
            SmtpConditionConstraint.Matches => "equals",
            SmtpConditionConstraint.StartsWith => "startsWith",
            SmtpConditionConstraint.EndsWith => "endsWith",
            _ => throw new ArgumentOutOfRangeException()
        };
    }

    /// <summary>
    /// Properties become the item keys the conditions read; for example, To gives address.to.
    /// </summary>
    private string getConditionItem(SmtpCondition condition)
    {
        return condition.Property switch
        {
            SmtpConditionProperty.From => "address.from",
            SmtpConditionProperty.To => "address.to",
            SmtpConditionProperty.Subject => "subject",
            SmtpConditionProperty.Body => "body",
            _ => throw new ArgumentOutOfRangeException()
        };
    }

    /// <summary>
    /// Only sets the status to Faulted; nothing is saved here, so callers follow it with Update.
    /// </summary>
    private async Task failPermanent(ReceivedMessage message, Exception? e = null)
    {
        message.Status = MailItemStatus.Faulted;
    }
}
