/*
 * Internal property bag for a transaction record: the charge amount and every timestamp are
 * strings, ChargeCredit and ProviderSuccess are flags, Status is an int, and ProviderResponseCode
 * is nullable so it can be absent.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.Migrations.Models.StorageContext;

internal class TransactionDto
{
    public string InstanceId { get; set; }

    public string Timestamp { get; set; }

    public string ChargeAmount { get; set; }

    public string ChargeCurrency { get; set; }

    public bool ChargeCredit { get; set; }

    public int Status { get; set; }

    public string ProviderReference { get; set; }

    public string ProviderData { get; set; }

    public int? ProviderResponseCode { get; set; }

    public string ProviderMessage { get; set; }

    public string ProviderTimestamp { get; set; }

    public bool ProviderSuccess { get; set; }

    public string SourceUser { get; set; }

    public string SourcePageId { get; set; }
}
