/*
 * Plain settings holder for reaching the financials service: the endpoint, connection and
 * authentication kinds, and company region. It also holds both a client id and secret and a user
 * id and password; nothing here validates them or chooses which pair applies.
 */
using System;
using PriraTor.Connectors.VelviNix.Financials.Authentication;
using PriraTor.Connectors.VelviNix.Financials.Localisation;
using VelviNix.FinancialsApis;

namespace PriraTor.Connectors.VelviNix.Financials;

internal class ConnectionOptions
{
    public Uri ServiceUrl { get; set; }
    public ConnectionTypes ConnectionType { get; set; }
    public CompanyRegions CompanyRegion { get; set; }
    public AuthenticationTypes AuthenticationType { get; set; }
    public string ClientId { get; set; }
    public string ClientSecret { get; set; }
    public string UserId { get; set; }
    public string Password { get; set; }
}
