namespace PriraTor.Connectors.VelviNix.Financials.Common;

/// <summary>
/// Matches the field names users type for contract schedule searches to the schedule search fields, ignoring case.
/// </summary>
internal sealed class ContractScheduleSearchElementFieldMapper : ISearchElementFieldMapper<SearchFields.ContractScheduleSearchFields>
{
    public SearchFields.ContractScheduleSearchFields Map(string field_name)
    {
        return field_name?.ToLower() switch
        {
            null or "" => throw new ArgumentOutOfRangeException("Contract schedule search field is blank"),
            var name => Enum.GetValues<SearchFields.ContractScheduleSearchFields>().Cast<SearchFields.ContractScheduleSearchFields?>()
                            .FirstOrDefault(field => field.ToString()!.ToLower() == name)
                        ?? throw new ArgumentOutOfRangeException($"Contract schedule search field {field_name} is not recognised"),
        };
    }
}
