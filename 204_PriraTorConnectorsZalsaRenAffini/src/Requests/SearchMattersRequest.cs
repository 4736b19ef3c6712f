/*
 * Builds the matter search parameters on top of the paging and search-method keys. String filters
 * are sent when non-empty, int balances whenever they have a value, and DateTime ranges through
 * the invariant culture. Each goes under the property name in upper case, except Department, which
 * goes out as DEPT.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;

public class SearchMattersRequest : BaseSearchPaginatedRequest, IMatter
{
    public string? CodeSearchMethod { get; set; }
    public string? Partner { get; set; }
    public string? Controller { get; set; }
    /// <summary>
    /// Sent as AUTHOR, whereas CreateDocumentRequest uses AUTH.
    /// </summary>
    public string? Author { get; set; }
    public string? TrustBank { get; set; }
    public string? Epmodule { get; set; }
    public string? FeeRateCode { get; set; }
    public string? Type { get; set; }
    public string? Workflow { get; set; }
    public string? Branch { get; set; }
    public string? Department { get; set; }
    public string? CollectionPlan { get; set; }
    public string? ScaleCostGroup { get; set; }
    public string? ClientMaster { get; set; }
    public string? ClientGroup { get; set; }
    public string? Matter { get; set; }
    public string? ClientCode { get; set; }
    public string? AlphaId { get; set; }
    public string? ClientName { get; set; }
    public string? Description { get; set; }
    public string? YourReference { get; set; }
    public string? Contact { get; set; }
    public string? BillTo { get; set; }
    public string? BillToContact { get; set; }
    public string? Notes { get; set; }
    public string? ReferredBy { get; set; }
    /// <summary>
    /// The balance filters are whole numbers; a zero is a value and is sent as "0", and only null
    /// leaves the key out.
    /// </summary>
    public int? WorkInProgress { get; set; }
    public int? Debtors { get; set; }
    public int? Disbursements { get; set; }
    public int? FeesBilled { get; set; }
    public int? FeesReceived { get; set; }
    public int? UnbilledSundries { get; set; }
    public int? Trust { get; set; }
    public int? ClearTrust { get; set; }
    public int? InvestmentBalance { get; set; }
    public string? ModifiedBy { get; set; }
    public DateTime? ModifiedSince { get; set; }
    public DateTime? ModifiedBefore { get; set; }
    public DateTime? OpenedSince { get; set; }
    public DateTime? OpenedBefore { get; set; }
    /// <summary>
    /// CurrentMatters is a DateTime, formatted like the other dates below rather than sent as a
    /// flag.
    /// </summary>
    public DateTime? CurrentMatters { get; set; }
    public DateTime? CompletedSince { get; set; }
    public DateTime? CompletedBefore { get; set; }
    public DateTime? ArchivedSince { get; set; }
    public DateTime? ArchivedBefore { get; set; }
    public string? SourceCountry { get; set; }
    public string? TrustOverdrawn { get; set; }

    public override void AppendTo(Dictionary<string, string> dictionary)
    {
        // Base keys go in first; none of the keys below repeats PAGE, FETCHROWS or SEARCHMETHOD,
        // so Add will not throw on a fresh dictionary.
        base.AppendTo(dictionary);

        if (!string.IsNullOrEmpty(Partner))
        {
            dictionary.Add("PARTNER", Partner);
        }

        if (!string.IsNullOrEmpty(Controller))
        {
            dictionary.Add("CONTROLLER", Controller);
        }

        if (!string.IsNullOrEmpty(Author))
        {
            dictionary.Add("AUTHOR", Author);
        }

        // TrustBank and Epmodule are text codes sent unchanged; nothing here checks them against a
        // list of valid values.
        if (!string.IsNullOrEmpty(TrustBank))
        {
            dictionary.Add("TRUSTBANK", TrustBank);
        }

        if (!string.IsNullOrEmpty(Epmodule))
        {
            dictionary.Add("EPMODULE", Epmodule);
        }

        if (!string.IsNullOrEmpty(FeeRateCode))
        {
            dictionary.Add("FEERATECODE", FeeRateCode);
        }

        if (!string.IsNullOrEmpty(Type))
        {
            dictionary.Add("TYPE", Type);
        }

        if (!string.IsNullOrEmpty(Workflow))
        {
            dictionary.Add("WORKFLOW", Workflow);
        }

        if (!string.IsNullOrEmpty(Branch))
        {
            dictionary.Add("BRANCH", Branch);
        }

        // Department goes out as DEPT, the only key here that is not the property name in upper
        // case.
        if (!string.IsNullOrEmpty(Department))
        {
            dictionary.Add("DEPT", Department);
        }

        if (!string.IsNullOrEmpty(CollectionPlan))
        {
            dictionary.Add("COLLECTIONPLAN", CollectionPlan);
        }

        if (!string.IsNullOrEmpty(ScaleCostGroup))
        {
            dictionary.Add("SCALECOSTGROUP", ScaleCostGroup);
        }

        if (!string.IsNullOrEmpty(ClientMaster))
        {
            dictionary.Add("CLIENTMASTER", ClientMaster);
        }

        if (!string.IsNullOrEmpty(ClientGroup))
        {
            dictionary.Add("CLIENTGROUP", ClientGroup);
        }

        // Matter and ClientCode are separate filters with separate keys, so a search can narrow by
        // both.
        if (!string.IsNullOrEmpty(Matter))
        {
            dictionary.Add("MATTER", Matter);
        }

        if (!string.IsNullOrEmpty(ClientCode))
        {
            dictionary.Add("CLIENTCODE", ClientCode);
        }

        // AlphaId goes out as ALPHAID; like the other text filters it is sent unencoded.
        if (!string.IsNullOrEmpty(AlphaId))
        {
            dictionary.Add("ALPHAID", AlphaId);
        }

        if (!string.IsNullOrEmpty(ClientName))
        {
            dictionary.Add("CLIENTNAME", ClientName);
        }

        if (!string.IsNullOrEmpty(Description))
        {
            dictionary.Add("DESCRIPTION", Description);
        }

        if (!string.IsNullOrEmpty(YourReference))
        {
            dictionary.Add("YOURREFERENCE", YourReference);
        }

        if (!string.IsNullOrEmpty(Contact))
        {
            dictionary.Add("CONTACT", Contact);
        }

        // BillTo and BillToContact use keys separate from CONTACT, so each contact filter is sent
        // independently.
        if (!string.IsNullOrEmpty(BillTo))
        {
            dictionary.Add("BILLTO", BillTo);
        }

        if (!string.IsNullOrEmpty(BillToContact))
        {
            dictionary.Add("BILLTOCONTACT", BillToContact);
        }

        // Notes text is sent verbatim, so reserved characters such as "&" or "#" reach the
        // dictionary unencoded.
        if (!string.IsNullOrEmpty(Notes))
        {
            dictionary.Add("NOTES", Notes);
        }

        if (!string.IsNullOrEmpty(ReferredBy))
        {
            dictionary.Add("REFERREDBY", ReferredBy);
        }

        // Ints are formatted with the current culture: 1500 yields "1500" with no grouping
        // separators, and a negative number gets the culture's minus sign.
        if (WorkInProgress.HasValue)
        {
            dictionary.Add("WORKINPROGRESS", $"{WorkInProgress}");
        }

        if (Debtors.HasValue)
        {
            dictionary.Add("DEBTORS", $"{Debtors}");
        }

        if (Disbursements.HasValue)
        {
            dictionary.Add("DISBURSEMENTS", $"{Disbursements}");
        }

        if (FeesBilled.HasValue)
        {
            dictionary.Add("FEESBILLED", $"{FeesBilled}");
        }

        if (FeesReceived.HasValue)
        {
            dictionary.Add("FEESRECEIVED", $"{FeesReceived}");
        }

        if (UnbilledSundries.HasValue)
        {
            dictionary.Add("UNBILLEDSUNDRIES", $"{UnbilledSundries}");
        }

        if (Trust.HasValue)
        {
            dictionary.Add("TRUST", $"{Trust}");
        }

        if (ClearTrust.HasValue)
        {
            dictionary.Add("CLEARTRUST", $"{ClearTrust}");
        }

        if (InvestmentBalance.HasValue)
        {
            dictionary.Add("INVESTMENTBALANCE", $"{InvestmentBalance}");
        }

        // ModifiedBy is a text filter, while the modified range below uses DateTime values.
        if (!string.IsNullOrEmpty(ModifiedBy))
        {
            dictionary.Add("MODIFIEDBY", ModifiedBy);
        }

        if (ModifiedSince.HasValue)
        {
            // DateTime filters use the invariant culture's date format, so the text is the same on
            // every machine.
            dictionary.Add("MODIFIEDSINCE", FormattableString.Invariant($"{ModifiedSince}"));
        }

        // Each since/before bound is independent, so a one-sided range sends a single key, and no
        // check compares the two.
        if (ModifiedBefore.HasValue)
        {
            dictionary.Add("MODIFIEDBEFORE", FormattableString.Invariant($"{ModifiedBefore}"));
        }

        if (OpenedSince.HasValue)
        {
            dictionary.Add("OPENEDSINCE", FormattableString.Invariant($"{OpenedSince}"));
        }

        if (OpenedBefore.HasValue)
        {
            dictionary.Add("OPENEDBEFORE", FormattableString.Invariant($"{OpenedBefore}"));
        }

        // With the invariant pattern "MM/dd/yyyy HH:mm:ss", the time is always included, even at
        // midnight.
        if (CurrentMatters.HasValue)
        {
            dictionary.Add("CURRENTMATTERS", FormattableString.Invariant($"{CurrentMatters}"));
        }

        if (CompletedSince.HasValue)
        {
            dictionary.Add("COMPLETEDSINCE", FormattableString.Invariant($"{CompletedSince}"));
        }

        if (CompletedBefore.HasValue)
        {
            dictionary.Add("COMPLETEDBEFORE", FormattableString.Invariant($"{CompletedBefore}"));
        }

        // The archive range closes the date filters; SourceCountry and TrustOverdrawn follow as
        // strings.
        if (ArchivedSince.HasValue)
        {
            dictionary.Add("ARCHIVEDSINCE", FormattableString.Invariant($"{ArchivedSince}"));
        }

        if (ArchivedBefore.HasValue)
        {
            dictionary.Add("ARCHIVEDBEFORE", FormattableString.Invariant($"{ArchivedBefore}"));
        }

        if (!string.IsNullOrEmpty(SourceCountry))
        {
            dictionary.Add("SOURCECOUNTRY", SourceCountry);
        }

        // TrustOverdrawn is a string, so it is sent verbatim and only when non-empty rather than
        // as a true/false value.
        if (!string.IsNullOrEmpty(TrustOverdrawn))
        {
            dictionary.Add("TRUSTOVERDRAWN", TrustOverdrawn);
        }

        // Added last of all, under CODESEARCHMETHOD; it is independent of the SEARCHMETHOD key the
        // base class adds.
        if (!string.IsNullOrEmpty(CodeSearchMethod))
        {
            dictionary.Add("CODESEARCHMETHOD", CodeSearchMethod);
        }

    }
}
