/*
 * Turns a phone book search into string key/value pairs. AppendTo first lets the paginated base
 * add its own entries. It then adds one entry for each filter property that holds a non-empty
 * string, under a fixed upper-case key. Unset and empty filters are both left out, so the
 * dictionary carries only the criteria the caller set. Values are copied as given, with no
 * trimming or encoding in this method.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;

/// <summary>
/// Implementing IPhoneBook lets code that fills an IPhoneBook fill this request's matching filters;
/// properties not in IPhoneBook are search-only options.
/// </summary>
public class SearchPhoneBooksRequest : BaseSearchPaginatedRequest, IPhoneBook
{
    public string SearchKey { get; set; }

    /// <summary>
    /// Sent as STATE_EQ, separate from State, which goes out as STATE_CNST; setting both sends both
    /// keys.
    /// </summary>
    public string StateEq { get; set; }

    public string Code { get; set; }

    public string PostCode { get; set; }

    public string Type { get; set; }

    public string CollPlan { get; set; }

    public string FullName { get; set; }

    public string Contact { get; set; }

    public string Address { get; set; }

    public string State { get; set; }

    public string Suburb { get; set; }

    public string Country { get; set; }

    public string DxLocation { get; set; }

    public string Note { get; set; }

    public string Relationship { get; set; }

    public string RelatesTo { get; set; }

    public string IncludeGroups { get; set; }

    public string ExcludeGroups { get; set; }

    public string AssociatedWith { get; set; }

    public string ActivePhoneBook { get; set; }

    public string InactivePhoneBook { get; set; }

    public string ActiveClient { get; set; }

    public string InactiveClient { get; set; }

    public string NonPermanentClient { get; set; }

    public string IngrpMethod { get; set; }

    public string ExgrpMethod { get; set; }

    public string AddressType { get; set; }
    
    /// <summary>
    /// Each key is added with Dictionary.Add, which throws ArgumentException if the key already
    /// exists. The passed dictionary must not already hold any of these keys, and the base call
    /// must not add them either. Example: SearchKey "smith", Suburb "" and the rest null add only
    /// SEARCHKEY=smith after the base entries.
    /// </summary>
    public override void AppendTo(Dictionary<string, string> dictionary)
    {
        // Runs before the filters below, so any key the base adds is already present when they are
        // added.
        base.AppendTo(dictionary);
        
        // IsNullOrEmpty drops null and empty alike, so an empty string cannot be sent to match or
        // clear a field; whitespace-only values still pass and are sent.
        if (!string.IsNullOrEmpty(StateEq))
        {
            dictionary.Add("STATE_EQ", StateEq);
        }
        if (!string.IsNullOrEmpty(Code))
        {
            dictionary.Add("CODE", Code);
        }
        if (!string.IsNullOrEmpty(PostCode))
        {
            dictionary.Add("POSTCODE", PostCode);
        }
        if (!string.IsNullOrEmpty(Type))
        {
            dictionary.Add("TYPE", Type);
        }
        if (!string.IsNullOrEmpty(CollPlan))
        {
            dictionary.Add("COLLPLAN", CollPlan);
        }
        if (!string.IsNullOrEmpty(SearchKey))
        {
            dictionary.Add("SEARCHKEY", SearchKey);
        }
        if (!string.IsNullOrEmpty(FullName))
        {
            dictionary.Add("FULLNAME", FullName);
        }
        if (!string.IsNullOrEmpty(Contact))
        {
            dictionary.Add("CONTACT", Contact);
        }
        if (!string.IsNullOrEmpty(Address))
        {
            dictionary.Add("ADDRESS", Address);
        }
        if (!string.IsNullOrEmpty(State))
        {
            dictionary.Add("STATE_CNST", State);
        }
        if (!string.IsNullOrEmpty(Suburb))
        {
            dictionary.Add("SUBURB", Suburb);
        }
        if (!string.IsNullOrEmpty(Country))
        {
            dictionary.Add("COUNTRY", Country);
        }
        if (!string.IsNullOrEmpty(DxLocation))
        {
            dictionary.Add("DX_LOCATION", DxLocation);
        }
        if (!string.IsNullOrEmpty(Note))
        {
            dictionary.Add("NOTE", Note);
        }
        if (!string.IsNullOrEmpty(Relationship))
        {
            dictionary.Add("RELATIONSHIP", Relationship);
        }
        if (!string.IsNullOrEmpty(RelatesTo))
        {
            dictionary.Add("RELATESTO", RelatesTo);
        }
        // IncludeGroups, ExcludeGroups, IngrpMethod and ExgrpMethod are each sent on their own; no
        // check here ties one to another.
        if (!string.IsNullOrEmpty(IncludeGroups))
        {
            dictionary.Add("INCLUDEGROUPS", IncludeGroups);
        }
        if (!string.IsNullOrEmpty(ExcludeGroups))
        {
            dictionary.Add("EXCLUDEGROUPS", ExcludeGroups);
        }
        if (!string.IsNullOrEmpty(AssociatedWith))
        {
            dictionary.Add("ASSOCIATEDWITH", AssociatedWith);
        }
        if (!string.IsNullOrEmpty(ActivePhoneBook))
        {
            dictionary.Add("ACTIVEPHONEBOOK", ActivePhoneBook);
        }
        if (!string.IsNullOrEmpty(InactivePhoneBook))
        {
            dictionary.Add("INACTIVEPHONEBOOK", InactivePhoneBook);
        }
        if (!string.IsNullOrEmpty(ActiveClient))
        {
            dictionary.Add("ACTIVECLIENT", ActiveClient);
        }
        if (!string.IsNullOrEmpty(InactiveClient))
        {
            dictionary.Add("INACTIVECLIENT", InactiveClient);
        }
        if (!string.IsNullOrEmpty(NonPermanentClient))
        {
            dictionary.Add("NONPERMANENTCLIENT", NonPermanentClient);
        }
        if (!string.IsNullOrEmpty(IngrpMethod))
        {
            dictionary.Add("INGRPMETHOD", IngrpMethod);
        }
        if (!string.IsNullOrEmpty(ExgrpMethod))
        {
            dictionary.Add("EXGRPMETHOD", ExgrpMethod);
        }
        if (!string.IsNullOrEmpty(AddressType))
        {
            dictionary.Add("ADDRESSTYPE", AddressType);
        }
    }
}
