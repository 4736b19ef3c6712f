/*
 * Describes a document search filter in two forms. The JsonProperty attributes give each property
 * its JSON name for serialized bodies. AppendTo writes the same values as string pairs into a
 * dictionary, then hands it to the PaginationOptions base. Null properties drop out of both forms,
 * and AppendTo also drops empty strings. ExcludeEmails starts as true, so an exclude_emails value
 * of true goes out unless the caller changes it. ContainerId, IncludeSubtree and
 * GroupByConversation carry JSON names but have no branch in AppendTo, so they appear only in the
 * JSON form.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PriraTor.iManageWork.RestApi.QueryParams;

public class DocumentsQueryParams : PaginationOptions
{
    /// <summary>
    /// Required.Default lets JSON being read leave this field out. NullValueHandling.Ignore omits
    /// it from written JSON while it is null. Every property below uses the same pair, with a JSON
    /// name equal to its dictionary key.
    /// </summary>
    [JsonProperty(PropertyName = "additional_fields", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? AdditionalFields { get; set; }

    [JsonProperty(PropertyName = "anywhere", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Anywhere { get; set; }

    [JsonProperty(PropertyName = "author", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Author { get; set; }

    [JsonProperty(PropertyName = "checked_out", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? CheckedOut { get; set; }

    [JsonProperty(PropertyName = "comments", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Comments { get; set; }

    /// <summary>
    /// Not written by AppendTo. It only travels under container_id when the object is serialized as
    /// JSON.
    /// </summary>
    [JsonProperty(PropertyName = "container_id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? ContainerId { get; set; }

    /// <summary>
    /// Custom1 to Custom16, then Custom29 and Custom30, are plain strings. Each is sent under its
    /// own customN key, with no checking of the value.
    /// </summary>
    [JsonProperty(PropertyName = "custom1", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom1 { get; set; }

    [JsonProperty(PropertyName = "custom2", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom2 { get; set; }

    [JsonProperty(PropertyName = "custom3", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom3 { get; set; }

    [JsonProperty(PropertyName = "custom4", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom4 { get; set; }

    [JsonProperty(PropertyName = "custom5", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom5 { get; set; }

    [JsonProperty(PropertyName = "custom6", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom6 { get; set; }

    [JsonProperty(PropertyName = "custom7", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom7 { get; set; }

    [JsonProperty(PropertyName = "custom8", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom8 { get; set; }

    [JsonProperty(PropertyName = "custom9", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom9 { get; set; }

    [JsonProperty(PropertyName = "custom10", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom10 { get; set; }

    [JsonProperty(PropertyName = "custom11", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom11 { get; set; }

    [JsonProperty(PropertyName = "custom12", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom12 { get; set; }

    [JsonProperty(PropertyName = "custom13", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom13 { get; set; }

    [JsonProperty(PropertyName = "custom14", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom14 { get; set; }

    [JsonProperty(PropertyName = "custom15", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom15 { get; set; }

    [JsonProperty(PropertyName = "custom16", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom16 { get; set; }

    [JsonProperty(PropertyName = "custom29", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom29 { get; set; }

    [JsonProperty(PropertyName = "custom30", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom30 { get; set; }

    /// <summary>
    /// This is the only integer filter. It stays null until set, so zero counts as a real value and
    /// is sent, unlike an empty string.
    /// </summary>
    [JsonProperty(PropertyName = "document_number", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public int? DocumentNumber { get; set; }

    [JsonProperty(PropertyName = "document_version", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? DocumentVersion { get; set; }

    /// <summary>
    /// Dates, like the other string filters, travel exactly as the caller formatted them. Nothing
    /// here parses or reformats them.
    /// </summary>
    [JsonProperty(PropertyName = "edit_date", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? EditDate { get; set; }

    /// <summary>
    /// EmailOnly is a free string sent only when it is not empty. The bool ExcludeEmails below is
    /// sent whenever it is not null, so both can appear in one request.
    /// </summary>
    [JsonProperty(PropertyName = "email_only", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? EmailOnly { get; set; }

    /// <summary>
    /// Defaults to true, so a new instance asks for emails to be excluded in both the JSON and the
    /// dictionary form. Set it to null to send no exclude_emails value at all.
    /// </summary>
    [JsonProperty(PropertyName = "exclude_emails", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public bool? ExcludeEmails { get; set; } = true;

    [JsonProperty(PropertyName = "has_attachment", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? HasAttachment { get; set; }

    [JsonProperty(PropertyName = "in_use", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? InUse { get; set; }

    [JsonProperty(PropertyName = "in_use_by", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? InUseBy { get; set; }

    [JsonProperty(PropertyName = "last_user", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? LastUser { get; set; }

    [JsonProperty(PropertyName = "name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Name { get; set; }

    [JsonProperty(PropertyName = "name_or_description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? NameOrDescription { get; set; }

    /// <summary>
    /// Passed through as given. Nothing in this class checks it against a set of allowed operators.
    /// </summary>
    [JsonProperty(PropertyName = "operator", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Operator { get; set; }

    [JsonProperty(PropertyName = "owner", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Owner { get; set; }

    [JsonProperty(PropertyName = "received_date", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? ReceivedDate { get; set; }

    [JsonProperty(PropertyName = "recipient", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Recipient { get; set; }

    [JsonProperty(PropertyName = "sender", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Sender { get; set; }

    [JsonProperty(PropertyName = "sent_date", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? SentDate { get; set; }

    [JsonProperty(PropertyName = "subject", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Subject { get; set; }

    [JsonProperty(PropertyName = "type", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Type { get; set; }

    /// <summary>
    /// Starts at false rather than null, so serialized JSON carries include_subtree false unless
    /// the caller clears it. AppendTo never writes it.
    /// </summary>
    [JsonProperty(PropertyName = "include_subtree", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public bool? IncludeSubtree { get; set; } = false;

    /// <summary>
    /// Same as IncludeSubtree: it starts at false, goes out only through JSON, and AppendTo has no
    /// entry for it.
    /// </summary>
    [JsonProperty(PropertyName = "group_by_conversation", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public bool? GroupByConversation { get; set; } = false;

    /// <summary>
    /// Like the other options classes, this one calls base.AppendTo, so paging values set here
    /// reach the query string.
    /// </summary>
    protected override void AppendTo(Dictionary<string, string> dictionary)
    {
        // Each string filter follows the same rule. Null and empty values are skipped, and any
        // other value, spaces included, is added unchanged under its snake_case key.
        if (!string.IsNullOrEmpty(AdditionalFields))
        {
            dictionary.Add("additional_fields", AdditionalFields);
        }

        if (!string.IsNullOrEmpty(Anywhere))
        {
            dictionary.Add("anywhere", Anywhere);
        }

        if (!string.IsNullOrEmpty(Author))
        {
            dictionary.Add("author", Author);
        }

        if (!string.IsNullOrEmpty(CheckedOut))
        {
            dictionary.Add("checked_out", CheckedOut);
        }

        if (!string.IsNullOrEmpty(Comments))
        {
            dictionary.Add("comments", Comments);
        }

        // The custom fields are checked in numeric order. Each adds one key, so setting Custom3
        // and Custom29 yields just the entries custom3 and custom29.
        if (!string.IsNullOrEmpty(Custom1))
        {
            dictionary.Add("custom1", Custom1);
        }

        if (!string.IsNullOrEmpty(Custom2))
        {
            dictionary.Add("custom2", Custom2);
        }

        if (!string.IsNullOrEmpty(Custom3))
        {
            dictionary.Add("custom3", Custom3);
        }

        if (!string.IsNullOrEmpty(Custom4))
        {
            dictionary.Add("custom4", Custom4);
        }

        if (!string.IsNullOrEmpty(Custom5))
        {
            dictionary.Add("custom5", Custom5);
        }

        if (!string.IsNullOrEmpty(Custom6))
        {
            dictionary.Add("custom6", Custom6);
        }

        if (!string.IsNullOrEmpty(Custom7))
        {
            dictionary.Add("custom7", Custom7);
        }

        if (!string.IsNullOrEmpty(Custom8))
        {
            dictionary.Add("custom8", Custom8);
        }

        if (!string.IsNullOrEmpty(Custom9))
        {
            dictionary.Add("custom9", Custom9);
        }

        if (!string.IsNullOrEmpty(Custom10))
        {
            dictionary.Add("custom10", Custom10);
        }

        if (!string.IsNullOrEmpty(Custom11))
        {
            dictionary.Add("custom11", Custom11);
        }

        if (!string.IsNullOrEmpty(Custom12))
        {
            dictionary.Add("custom12", Custom12);
        }

        if (!string.IsNullOrEmpty(Custom13))
        {
            dictionary.Add("custom13", Custom13);
        }

        if (!string.IsNullOrEmpty(Custom14))
        {
            dictionary.Add("custom14", Custom14);
        }

        if (!string.IsNullOrEmpty(Custom15))
        {
            dictionary.Add("custom15", Custom15);
        }

        if (!string.IsNullOrEmpty(Custom16))
        {
            dictionary.Add("custom16", Custom16);
        }

        if (!string.IsNullOrEmpty(Custom29))
        {
            dictionary.Add("custom29", Custom29);
        }

        if (!string.IsNullOrEmpty(Custom30))
        {
            dictionary.Add("custom30", Custom30);
        }

        // int? cannot use IsNullOrEmpty, so a null check is used. The interpolation turns a
        // DocumentNumber of 42 into the string "42".
        if (DocumentNumber != null)
        {
            dictionary.Add("document_number", $"{DocumentNumber}");
        }

        // The version is kept as a string, so any text the caller supplies is forwarded without
        // numeric checks.
        if (!string.IsNullOrEmpty(DocumentVersion))
        {
            dictionary.Add("document_version", DocumentVersion);
        }

        if (!string.IsNullOrEmpty(EditDate))
        {
            dictionary.Add("edit_date", EditDate);
        }

        if (!string.IsNullOrEmpty(EmailOnly))
        {
            dictionary.Add("email_only", EmailOnly);
        }

        if (ExcludeEmails != null)
        {
            // Written out in lowercase because bool.ToString gives "True" or "False". For example,
            // true becomes "true" and false becomes "false".
            dictionary.Add("exclude_emails", ExcludeEmails.Value ? "true" : "false");
        }

        if (!string.IsNullOrEmpty(HasAttachment))
        {
            dictionary.Add("has_attachment", HasAttachment);
        }

        if (!string.IsNullOrEmpty(InUse))
        {
            dictionary.Add("in_use", InUse);
        }

        if (!string.IsNullOrEmpty(InUseBy))
        {
            dictionary.Add("in_use_by", InUseBy);
        }

        if (!string.IsNullOrEmpty(LastUser))
        {
            dictionary.Add("last_user", LastUser);
        }

        if (!string.IsNullOrEmpty(Name))
        {
            dictionary.Add("name", Name);
        }

        // name and name_or_description are independent keys. Setting both sends both, and this
        // class does not combine them.
        if (!string.IsNullOrEmpty(NameOrDescription))
        {
            dictionary.Add("name_or_description", NameOrDescription);
        }

        if (!string.IsNullOrEmpty(Operator))
        {
            dictionary.Add("operator", Operator);
        }

        if (!string.IsNullOrEmpty(Owner))
        {
            dictionary.Add("owner", Owner);
        }

        if (!string.IsNullOrEmpty(ReceivedDate))
        {
            dictionary.Add("received_date", ReceivedDate);
        }

        if (!string.IsNullOrEmpty(Recipient))
        {
            dictionary.Add("recipient", Recipient);
        }

        if (!string.IsNullOrEmpty(Sender))
        {
            dictionary.Add("sender", Sender);
        }

        if (!string.IsNullOrEmpty(SentDate))
        {
            dictionary.Add("sent_date", SentDate);
        }

        if (!string.IsNullOrEmpty(Subject))
        {
            dictionary.Add("subject", Subject);
        }

        if (!string.IsNullOrEmpty(Type))
        {
            dictionary.Add("type", Type);
        }

        // Runs after every key above. If the base writes a key that is already present,
        // Dictionary.Add throws, so names added here must stay distinct from the base's.
        base.AppendTo(dictionary);
    }
}
