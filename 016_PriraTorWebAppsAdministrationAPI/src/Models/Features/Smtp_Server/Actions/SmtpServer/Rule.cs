// Written for the build: the SMTP rule models of the administration API (rule, condition, the action
// kinds), which AdministrationSmtpServerController takes and returns and SmtpRulesProfile maps to and
// from 017's SmtpRule, SmtpCondition and Smtp*Action; not shipped. Members mirror the stored ones.
using System;
using System.Collections.Generic;
using NJsonSchema.NewtonsoftJson.Converters;

namespace PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions.SmtpServer
{
    /// <summary>
    /// A rule the SMTP server applies to each received message: when its conditions match (all or
    /// any, by Operator), its action runs.
    /// </summary>
    public class Rule
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Operator Operator { get; set; }
        public List<Condition> Conditions { get; set; } = new List<Condition>();
        public Action Action { get; set; }
    }

    /// <summary>
    /// One test of a message property against a value.
    /// </summary>
    public class Condition
    {
        public SmtpConditionProperty Property { get; set; }
        public SmtpConditionConstraint Constraint { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// What a rule does with a matching message; the "type" property picks the kind.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(JsonInheritanceConverter), "type")]
    [JsonInheritance("indexing", typeof(IndexingAction))]
    [JsonInheritance("delete", typeof(DeleteAction))]
    [JsonInheritance("relay", typeof(RelayAction))]
    [JsonInheritance("azureBlob", typeof(AzureBlobAction))]
    public abstract class Action
    {
    }

    /// <summary>Sends the message's files to an indexing queue.</summary>
    public class IndexingAction : Action
    {
        public string PageId { get; set; }
        public string QueueTypeId { get; set; }
        public string QueueId { get; set; }
        public string QueueName { get; set; }
        public SmtpFileSelection FileSelection { get; set; }
    }

    /// <summary>Drops the message.</summary>
    public class DeleteAction : Action
    {
    }

    /// <summary>Relays the message to another SMTP server.</summary>
    public class RelayAction : Action
    {
        public string Host { get; set; }
        public int Port { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public bool RequiresAuthentication { get; set; }
        public bool RequiresSsl { get; set; }
    }

    /// <summary>Writes the message's files to an Azure Blob container.</summary>
    public class AzureBlobAction : Action
    {
        public Guid ExternalConnectionId { get; set; }
        public string Container { get; set; }
        public string OutputDirectory { get; set; }
        public SmtpFileSelection FileSelection { get; set; }
    }

    /// <summary>
    /// The built-in SMTP server's settings, as SMTPSettings holds them.
    /// </summary>
    public class ServerConfiguration
    {
        public bool Enabled { get; set; }
        public int Port { get; set; }
        public string[] AllowedNetworks { get; set; }
        public bool RequireAuthentication { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public bool SendGridEnabled { get; set; }
        public Guid? SendGridToken { get; set; }
    }
}
