/*
 * Holds indexing action settings: optional page and queue identifiers, a queue name, and which
 * message parts to select.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.SMTP;
using PriraTor.WebApps.Administration.Infrastructure.SmtpRules.Actions;
using MediatR;

namespace PriraTor.WebApps.SMTP.Rules.Actions;

public class IndexingAction : IAction
{
	public string? PageId { get; set; }
	public Guid? QueueTypeId { get; set; }
	public string? QueueName { get; set; }
	public Guid? QueueId { get; set; }
	public SmtpAttachmentFileSelection FileSelection { get; set; }
}
