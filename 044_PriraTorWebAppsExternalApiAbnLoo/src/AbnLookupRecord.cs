/*
 * One ABN search result as deserialised from the register's JSON replies; setting EntityName also
 * sets Name, so records filled through EntityName carry the same text in Name.
 */
using PriraTor.WebApps.ExternalApi.Operations;

namespace PriraTor.WebApps.ExternalApi.AbnLookup;

public class AbnLookupRecord : EndpointRecord
{
    public string? Abn { get; set; }
    public string? AbnStatus { get; set; }
    public bool IsCurrent { get; set; }
    public string? Name { get; set; }
    public string? NameType { get; set; }
    public string? PostCode { get; set; }
    public int Score { get; set; }
    public string? State { get; set; }

    private string? _entityName { get; set; }

    public string? EntityName
    {
        get => _entityName;
        set
        {
            _entityName = value;
            Name = value;
        }
    }
}
