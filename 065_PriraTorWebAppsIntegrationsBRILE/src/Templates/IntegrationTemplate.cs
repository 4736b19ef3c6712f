/*
 * Empty class with no members.
 */
namespace PriraTor.WebApps.Integrations.BRILELIN.Templates;

public class IntegrationTemplate
{
}
