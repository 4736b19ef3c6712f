/*
 * Builds the document search parameters after the paging and search-method keys. Unlike the client
 * and matter searches, its date filters are strings that pass through without formatting, so
 * callers control the exact date text. Several keys differ from the property names, so check the
 * mapping before renaming anything.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;

public class SearchDocumentsRequest : BaseSearchPaginatedRequest, IDocument
{
    public string? Matter { get; set; }
    public string? Phonebook { get; set; }
    public string? ClientCode { get; set; }
    public string? Author { get; set; }
    public string? Operator { get; set; }
    public string? Branch { get; set; }
    public string? Dept { get; set; }
    public string? Category { get; set; }
    public string? Description { get; set; }
    public string? Path { get; set; }
    public string? Filename { get; set; }
    public string? Extension { get; set; }
    public string? Precedent { get; set; }
    public string? Sender { get; set; }
    public string? ShowOnClinet { get; set; }
    public string? ActiveMatter { get; set; }
    public string? FulltextSearch { get; set; }
    public string? CreatedDate { get; set; }
    public string? DeletedDate { get; set; }
    public string? DeletedBy { get; set; }
    public string? CreatedBefore { get; set; }
    public string? MailedDate { get; set; }
    public string? MailedBefore { get; set; }
    public string? TypeMethod { get; set; }
    public string? ExcludeSelections { get; set; }
    public string? Type { get; set; }

    public override void AppendTo(Dictionary<string, string> dictionary)
    {
        // The base adds PAGE, FETCHROWS and SEARCHMETHOD first; no key below repeats them, so Add
        // does not throw on a fresh dictionary.
        base.AppendTo(dictionary);

        // Phonebook is sent after the matter.
        if (!string.IsNullOrEmpty(Matter))
        {
            dictionary.Add("MATTER", Matter);
        }

        if (!string.IsNullOrEmpty(Phonebook))
        {
            dictionary.Add("PHONEBOOK", Phonebook);
        }

        if (!string.IsNullOrEmpty(ClientCode))
        {
            dictionary.Add("CLIENTCODE", ClientCode);
        }

        // Author is sent as AUTHOR here, where CreateDocumentRequest uses AUTH.
        if (!string.IsNullOrEmpty(Author))
        {
            dictionary.Add("AUTHOR", Author);
        }

        if (!string.IsNullOrEmpty(Operator))
        {
            dictionary.Add("OPERATOR", Operator);
        }

        if (!string.IsNullOrEmpty(Branch))
        {
            dictionary.Add("BRANCH", Branch);
        }

        if (!string.IsNullOrEmpty(Dept))
        {
            // Dept is sent as DEPT, the same key CreateDocumentRequest uses for Department.
            dictionary.Add("DEPT", Dept);
        }

        if (!string.IsNullOrEmpty(Category))
        {
            dictionary.Add("CATEGORY", Category);
        }

        if (!string.IsNullOrEmpty(Description))
        {
            dictionary.Add("DESCRIPTION", Description);
        }

        // Path and Filename are separate filters; a path containing "/" or "\" is added unchanged.
        if (!string.IsNullOrEmpty(Path))
        {
            dictionary.Add("PATH", Path);
        }

        if (!string.IsNullOrEmpty(Filename))
        {
            dictionary.Add("FILENAME", Filename);
        }

        if (!string.IsNullOrEmpty(Extension))
        {
            dictionary.Add("EXTENSION", Extension);
        }

        if (!string.IsNullOrEmpty(Precedent))
        {
            dictionary.Add("PRECEDENT", Precedent);
        }

        if (!string.IsNullOrEmpty(Sender))
        {
            dictionary.Add("SENDER", Sender);
        }

        // The key SHOWONCLINET matches the property ShowOnClinet letter for letter, as CLINET does
        // in CreateDocumentRequest.
        if (!string.IsNullOrEmpty(ShowOnClinet))
        {
            dictionary.Add("SHOWONCLINET", ShowOnClinet);
        }

        if (!string.IsNullOrEmpty(ActiveMatter))
        {
            dictionary.Add("ACTIVEMATTER", ActiveMatter);
        }

        // The full-text query is sent verbatim under FULLTEXTSEARCH; reserved characters such as
        // "#" or "?" are not encoded here.
        if (!string.IsNullOrEmpty(FulltextSearch))
        {
            dictionary.Add("FULLTEXTSEARCH", FulltextSearch);
        }

        // CreatedDate goes out as CREATEDSINCE and MailedDate as MAILEDSINCE, pairing with
        // CREATEDBEFORE and MAILEDBEFORE to bound a range.
        if (!string.IsNullOrEmpty(CreatedDate))
        {
            dictionary.Add("CREATEDSINCE", CreatedDate);
        }

        if (!string.IsNullOrEmpty(CreatedBefore))
        {
            dictionary.Add("CREATEDBEFORE", CreatedBefore);
        }

        if (!string.IsNullOrEmpty(MailedDate))
        {
            dictionary.Add("MAILEDSINCE", MailedDate);
        }

        if (!string.IsNullOrEmpty(MailedBefore))
        {
            dictionary.Add("MAILEDBEFORE", MailedBefore);
        }

        // TypeMethod and Type use the separate keys TYPEMETHOD and TYPE, and TYPE is added last of
        // all.
        if (!string.IsNullOrEmpty(TypeMethod))
        {
            dictionary.Add("TYPEMETHOD", TypeMethod);
        }

        if (!string.IsNullOrEmpty(ExcludeSelections))
        {
            dictionary.Add("EXCLUDESELECTIONS", ExcludeSelections);
        }

        if (!string.IsNullOrEmpty(Type))
        {
            dictionary.Add("TYPE", Type);
        }
    }
}
