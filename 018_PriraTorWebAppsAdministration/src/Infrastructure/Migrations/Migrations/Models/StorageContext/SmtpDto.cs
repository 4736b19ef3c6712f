/*
 * Internal property bag with string id, received value and summary; Status is internal, so only
 * this assembly can read or set it.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.Migrations.Models.StorageContext;

internal class SmtpDto
{
    public string Id { get; set; }

    public string Received { get; set; }

    internal int Status { get; set; }

    public string Summary { get; set; }
}
