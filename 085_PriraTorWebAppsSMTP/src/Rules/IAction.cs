// Missing from the shipped part: the action a rule triggers (DeleteAction, IndexingAction,
// AzureBlobAction, RelayAction); the runners are picked by its concrete type.
namespace PriraTor.WebApps.SMTP.Rules
{
    public interface IAction
    {
    }
}
