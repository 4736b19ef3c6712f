/*
 * Describes SMTP rules: each rule joins a list of conditions with one operator and runs one
 * action. The action is held through the abstract SmtpActionBase. The XmlInclude attributes let
 * XmlSerializer write and read the four concrete action types through that base-typed property,
 * recording which subclass was stored.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using PriraTor.WebApps.Administration.Infrastructure.Models.Integrations.PriraTor;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.SMTP;

public class SmtpRule
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public SmtpRuleOperator Operator { get; set; }
    /// <summary>
    /// Starts empty, so a rule with no conditions has an empty list rather than null.
    /// </summary>
    public List<SmtpCondition> Conditions { get; set; } = new List<SmtpCondition>();
    /// <summary>
    /// No default; stays null until an action is assigned.
    /// </summary>
    public SmtpActionBase Action { get; set; }
}

public class SmtpCondition
{
    public SmtpConditionProperty Property { get; set; }
    public SmtpConditionConstraint Constraint { get; set; }
    public string Value { get; set; }
}

/// <summary>
/// Every concrete action type must be listed here; XmlSerializer throws InvalidOperationException
/// when it meets an unlisted subclass.
/// </summary>
[XmlInclude(typeof(SmtpIndexingAction))]
[XmlInclude(typeof(SmtpDeleteAction))]
[XmlInclude(typeof(SmtpRelayAction))]
[XmlInclude(typeof(SmtpAzureBlobAction))]
public abstract class SmtpActionBase
{
}

public class SmtpIndexingAction : SmtpActionBase
{
    public string PageId { get; set; }
    public string QueueTypeId { get; set; }
    public string QueueId { get; set; }
    public string QueueName { get; set; }
    public SmtpAttachmentFileSelection FileSelection { get; set; }
}

/// <summary>
/// Carries no data; the action's type alone says what to do.
/// </summary>
public class SmtpDeleteAction : SmtpActionBase
{
}

/// <summary>
/// Holds the host, port, credentials and SSL flag for relaying a message onward.
/// </summary>
public class SmtpRelayAction : SmtpActionBase
{
    public string Host { get; set; }
    public int Port { get; set; }
    public string Username { get; set; }
    public string Password { get; set; }
    /// <summary>
    /// Tells whether the Username and Password above are to be used.
    /// </summary>
    public bool RequiresAuthentication { get; set; }
    public bool RequiresSsl { get; set; }
}

public class SmtpAzureBlobAction : SmtpActionBase
{
    public Guid ExternalConnectionId { get; set; }
    public string Container { get; set; }
    public string OutputDirectory { get; set; }
    public SmtpAttachmentFileSelection FileSelection { get; set; }
}
