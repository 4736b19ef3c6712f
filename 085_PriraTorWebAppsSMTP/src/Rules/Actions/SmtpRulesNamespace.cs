// Missing from the shipped part: DeleteAction, IndexingAction and AzureBlobActionRunner name this
// namespace in a using line; none of its members is used by them.
namespace PriraTor.WebApps.Administration.Infrastructure.SmtpRules.Actions
{
}
