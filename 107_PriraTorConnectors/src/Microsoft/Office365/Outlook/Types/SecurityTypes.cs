/*
 * Names the transport security options: none, explicit or implicit SSL/TLS.
 */
namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Types;

internal enum SecurityTypes
{
  NoSecurity,
  ExplicitSSLTLS,
  ImplicitSSLTLS,
}
