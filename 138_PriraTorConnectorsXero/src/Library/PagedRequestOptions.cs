/*
 * Extends the request options with a page number.
 */
namespace PriraTor.Connectors.Xero.Library;

public class PagedRequestOptions : RequestOptions {
    public int Page { get; set; }
}
