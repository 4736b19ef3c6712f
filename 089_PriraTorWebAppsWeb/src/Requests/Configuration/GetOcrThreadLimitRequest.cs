namespace PriraTor.WebApps.Web.Requests.Configuration;

using MediatR;

/// <summary>
/// Returns a numeric value of the configured OCR thread limit.
/// </summary>
public class GetOcrThreadLimitRequest : IRequest<int>
{

}
