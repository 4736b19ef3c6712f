/*
 * Turns a document-creation request into parameter keys: each property that is set goes under its
 * own key, null or empty strings and unset numbers and dates are left out, and custom fields come
 * last. Because Add throws on a key already present, calling AppendTo twice on one dictionary
 * fails.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;

public class CreateDocumentRequest : BaseRequest
{
    public int? Profile { get; set; }
    public string? Path { get; set; }
    public string? DmFilenameInfo { get; set; }
    public string? MatterId { get; set; }
    public string? ClientPhonebookSearchkey { get; set; }
    public string? Description { get; set; }
    public string? EmailDescription { get; set; }
    public DateTime? DateCreated { get; set; }
    public DateTime? DateMailed { get; set; }
    public string? Author { get; set; }
    public string? Operator { get; set; }
    public string? Clinet { get; set; }
    public string? Sender { get; set; }
    public string? PrecedentCategory { get; set; }
    public string? Department { get; set; }
    public string? Branch { get; set; }
    public string? DmFolder { get; set; }
    public Dictionary<string, string>? CustomFields { get; set; }

    public override void AppendTo(Dictionary<string, string> dictionary)
    {
        // The int is formatted with the current culture, which for a non-negative value is plain
        // digits, so 42 becomes "42".
        if (Profile.HasValue)
        {
            dictionary.Add("NPROFILE", $"{Profile}");
        }

        // Only null or empty strings are skipped; a string of spaces is still sent.
        if (!string.IsNullOrEmpty(Path))
        {
            dictionary.Add("PATH", Path);
        }

        if (!string.IsNullOrEmpty(DmFilenameInfo))
        {
            dictionary.Add("DMFILENAMEINFO", DmFilenameInfo);
        }

        // MatterId goes out under FILEID and ClientPhonebookSearchkey under SEARCH, so here the
        // key is not the property name.
        if (!string.IsNullOrEmpty(MatterId))
        {
            dictionary.Add("FILEID", MatterId);
        }

        if (!string.IsNullOrEmpty(ClientPhonebookSearchkey))
        {
            dictionary.Add("SEARCH", ClientPhonebookSearchkey);
        }

        if (!string.IsNullOrEmpty(Description))
        {
            dictionary.Add("DESCRIPTION", Description);
        }

        if (!string.IsNullOrEmpty(EmailDescription))
        {
            dictionary.Add("EMAILDESCR", EmailDescription);
        }

        if (DateCreated.HasValue)
        {
            // Formatted with the invariant culture's date and time pattern, as UpdateDocument
            // sends it, so the text does not depend on the machine's locale.
            dictionary.Add("D_CREATE", FormattableString.Invariant($"{DateCreated}"));
        }

        if (DateMailed.HasValue)
        {
            dictionary.Add("D_MAILED", FormattableString.Invariant($"{DateMailed}"));
        }

        // The author is sent as AUTH here, not AUTHOR as in the search requests.
        if (!string.IsNullOrEmpty(Author))
        {
            dictionary.Add("AUTH", Author);
        }

        if (!string.IsNullOrEmpty(Operator))
        {
            dictionary.Add("OPERATOR", Operator);
        }

        if (!string.IsNullOrEmpty(Clinet))
        {
            dictionary.Add("CLINET", Clinet);
        }

        if (!string.IsNullOrEmpty(Sender))
        {
            dictionary.Add("SENDER", Sender);
        }

        if (!string.IsNullOrEmpty(PrecedentCategory))
        {
            dictionary.Add("NPRECCATEGORY", PrecedentCategory);
        }

        if (!string.IsNullOrEmpty(Department))
        {
            dictionary.Add("DEPT", Department);
        }

        if (!string.IsNullOrEmpty(Branch))
        {
            dictionary.Add("BRANCH", Branch);
        }

        if (!string.IsNullOrEmpty(DmFolder))
        {
            dictionary.Add("DMFOLDER", DmFolder);
        }

        // Custom fields are skipped when their key is already present, so they cannot replace a
        // built-in value; with the dictionary from ToDictionary the check is case-sensitive, so a
        // custom "path" is still added beside PATH.
        if (CustomFields != null)
        {
            foreach (var kvp in CustomFields)
            {
                if (!dictionary.ContainsKey(kvp.Key))
                {
                    dictionary.Add(kvp.Key, kvp.Value);
                }
            }
        }

    }
}
