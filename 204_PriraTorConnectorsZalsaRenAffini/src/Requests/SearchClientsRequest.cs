/*
 * Builds the client search parameters on top of the paging and search-method keys that
 * base.AppendTo adds first. Each string filter is sent only when non-empty and each date only when
 * set, under the property name in upper case. None of these keys repeats PAGE, FETCHROWS or
 * SEARCHMETHOD, so the Add calls do not collide on a fresh dictionary.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;

public class SearchClientsRequest : BaseSearchPaginatedRequest, IClient
{
    /// <summary>
    /// SearchKey is sent as SEARCHKEY, apart from the SEARCHMETHOD the base class adds, so setting
    /// one does not set the other.
    /// </summary>
    public string? SearchKey { get; set; }
    public string? ClientName { get; set; }
    public string? Contact { get; set; }
    public string? ReferredBy { get; set; }
    public string? Code { get; set; }
    public string? Partner { get; set; }
    public string? Introducer { get; set; }
    public string? ClientType { get; set; }
    public string? BusinessSource { get; set; }
    public string? IndustryClassification { get; set; }
    public string? CollectionPlan { get; set; }
    public string? Entity { get; set; }
    public string? DefaultSourceCountry { get; set; }
    public string? WithholdTaxrate { get; set; }
    public string? PaymentPlanNone { get; set; }
    public string? PaymentPlanPerpetual { get; set; }
    public DateTime? IntroducedSince { get; set; }
    public DateTime? IntroducedBefore { get; set; }
    public string? IncludeClients { get; set; }
    public string? IncludeActive { get; set; }
    public string? IncludeClientGroupsType { get; set; }
    public string? IncludeClientGroups { get; set; }
    public string? ExcludeClientGroupsType { get; set; }
    public string? ExcludeClientGroups { get; set; }
    public DateTime? ClientHeldSince { get; set; }
    public DateTime? ClientHeldBefore { get; set; }

    public override void AppendTo(Dictionary<string, string> dictionary)
    {
        // Calling the base first puts PAGE, FETCHROWS and SEARCHMETHOD in the dictionary before
        // any client filter.
        base.AppendTo(dictionary);

        // Filter strings pass through unchanged; nothing here encodes reserved characters, so a
        // value containing "/" or "&" goes into the dictionary as is.
        if (!string.IsNullOrEmpty(SearchKey))
        {
            dictionary.Add("SEARCHKEY", SearchKey);
        }

        // A value of only spaces is not empty, so it is sent.
        if (!string.IsNullOrEmpty(ClientName))
        {
            dictionary.Add("CLIENTNAME", ClientName);
        }

        if (!string.IsNullOrEmpty(Contact))
        {
            dictionary.Add("CONTACT", Contact);
        }

        if (!string.IsNullOrEmpty(ReferredBy))
        {
            dictionary.Add("REFERREDBY", ReferredBy);
        }

        if (!string.IsNullOrEmpty(Code))
        {
            dictionary.Add("CODE", Code);
        }

        if (!string.IsNullOrEmpty(Partner))
        {
            dictionary.Add("PARTNER", Partner);
        }

        if (!string.IsNullOrEmpty(Introducer))
        {
            dictionary.Add("INTRODUCER", Introducer);
        }

        if (!string.IsNullOrEmpty(ClientType))
        {
            dictionary.Add("CLIENTTYPE", ClientType);
        }

        if (!string.IsNullOrEmpty(BusinessSource))
        {
            dictionary.Add("BUSINESSSOURCE", BusinessSource);
        }

        if (!string.IsNullOrEmpty(IndustryClassification))
        {
            dictionary.Add("INDUSTRYCLASSIFICATION", IndustryClassification);
        }

        if (!string.IsNullOrEmpty(CollectionPlan))
        {
            dictionary.Add("COLLECTIONPLAN", CollectionPlan);
        }

        if (!string.IsNullOrEmpty(Entity))
        {
            dictionary.Add("ENTITY", Entity);
        }

        if (!string.IsNullOrEmpty(DefaultSourceCountry))
        {
            dictionary.Add("DEFAULTSOURCECOUNTRY", DefaultSourceCountry);
        }

        if (!string.IsNullOrEmpty(WithholdTaxrate))
        {
            dictionary.Add("WITHHOLDTAXRATE", WithholdTaxrate);
        }

        // These payment-plan flags are plain strings, sent verbatim and only when non-empty;
        // nothing here converts them from a boolean.
        if (!string.IsNullOrEmpty(PaymentPlanNone))
        {
            dictionary.Add("PAYMENTPLANNONE", PaymentPlanNone);
        }

        if (!string.IsNullOrEmpty(PaymentPlanPerpetual))
        {
            dictionary.Add("PAYMENTPLANPERPETUAL", PaymentPlanPerpetual);
        }

        if (IntroducedSince.HasValue)
        {
            // Dates are written with the invariant culture's format, for example "01/31/2024
            // 00:00:00", whatever the machine's culture.
            dictionary.Add("INTRODUCEDSINCE", FormattableString.Invariant($"{IntroducedSince}"));
        }

        // Each bound of a date range is added on its own: setting only IntroducedBefore sends just
        // that key, and no check compares the two bounds.
        if (IntroducedBefore.HasValue)
        {
            dictionary.Add("INTRODUCEDBEFORE", FormattableString.Invariant($"{IntroducedBefore}"));
        }

        // Include and exclude group filters go under separate keys, so both can be sent together;
        // no check here compares them.
        if (!string.IsNullOrEmpty(IncludeClients))
        {
            dictionary.Add("INCLUDECLIENTS", IncludeClients);
        }

        if (!string.IsNullOrEmpty(IncludeActive))
        {
            dictionary.Add("INCLUDEACTIVE", IncludeActive);
        }

        if (!string.IsNullOrEmpty(IncludeClientGroupsType))
        {
            dictionary.Add("INCLUDECLIENTGROUPSTYPE", IncludeClientGroupsType);
        }

        if (!string.IsNullOrEmpty(IncludeClientGroups))
        {
            dictionary.Add("INCLUDECLIENTGROUPS", IncludeClientGroups);
        }

        if (!string.IsNullOrEmpty(ExcludeClientGroupsType))
        {
            dictionary.Add("EXCLUDECLIENTGROUPSTYPE", ExcludeClientGroupsType);
        }

        if (!string.IsNullOrEmpty(ExcludeClientGroups))
        {
            dictionary.Add("EXCLUDECLIENTGROUPS", ExcludeClientGroups);
        }

        // The invariant pattern is "MM/dd/yyyy HH:mm:ss", so the time part is sent even when it is
        // midnight.
        if (ClientHeldSince.HasValue)
        {
            dictionary.Add("CLIENTHELDSINCE", FormattableString.Invariant($"{ClientHeldSince}"));
        }

        if (ClientHeldBefore.HasValue)
        {
            dictionary.Add("CLIENTHELDBEFORE", FormattableString.Invariant($"{ClientHeldBefore}"));
        }

    }
}
