/*
 * Password store model with an optional Id, a name, a description and a stored value.
 */
namespace PriraTor.WebApps.Administration.API.Requests.Connections.PasswordStore;

public class PasswordStore
{
    public Guid? Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string Value { get; set; }
}
