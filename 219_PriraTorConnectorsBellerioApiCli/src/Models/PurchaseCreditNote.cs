namespace PriraTor.Connectors.Bellerio.ApiClients.Models;

/// <summary>
/// Summary record of one purchase credit note in the service's list of unfetched documents.
/// </summary>
public sealed class PurchaseCreditNote
{
    public string? Id { get; set; }

    public string? InvoiceNumber { get; set; }

    public string? PurchaseNumber { get; set; }

    public string? IssueDate { get; set; }

    public string? DueDate { get; set; }

    public decimal Amount { get; set; }

    public decimal SubTotal { get; set; }

    public decimal Tax { get; set; }

    public int DownloadCount { get; set; }
}
