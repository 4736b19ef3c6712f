namespace PriraTor.Connectors.VelviNix.Financials.Common;

/// <summary>
/// Matches the field names users type for contract searches to the contract search fields, ignoring case.
/// </summary>
internal sealed class ContractSearchElementFieldMapper : ISearchElementFieldMapper<SearchFields.ContractSearchFields>
{
    public SearchFields.ContractSearchFields Map(string field_name)
    {
        return field_name?.ToLower() switch
        {
            null or "" => throw new ArgumentOutOfRangeException("Contract search field is blank"),
            var name => Enum.GetValues<SearchFields.ContractSearchFields>().Cast<SearchFields.ContractSearchFields?>()
                            .FirstOrDefault(field => field.ToString()!.ToLower() == name)
                        ?? throw new ArgumentOutOfRangeException($"Contract search field {field_name} is not recognised"),
        };
    }
}
