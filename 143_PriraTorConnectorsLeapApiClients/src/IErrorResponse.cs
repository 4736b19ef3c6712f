/*
 * Declares settable error details: an optional numeric code and line item number, a property name,
 * a message and its header.
 */
using PriraTor.Connectors.Leap.ApiClients.Models;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    public interface IErrorResponse
    {
        int? Code { get; set; }
        string PropertyName { get; set; }
        string Message { get; set; }
        string MessageHeader { get; set; }
        int? LineItemNumber { get; set; }
    }
}
