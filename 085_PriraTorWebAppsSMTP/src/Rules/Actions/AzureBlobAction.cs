/*
 * Holds settings for a rule action: an external connection id, a container, an output directory
 * and the attachment file selection.
 */
using System;
using PriraTor.WebApps.Administration.Infrastructure.Models.SMTP;

namespace PriraTor.WebApps.SMTP.Rules.Actions;

public class AzureBlobAction : IAction
{
    public Guid ExternalConnectionId { get; set; }
    
    public string Container { get; set; }
    
    public string OutputDirectory { get; set; }
    
    public SmtpAttachmentFileSelection FileSelection { get; set; }
}
