/*
 * Identifies one document queue on a server by id, with a display name.
 */
namespace PriraTor.WebApps.Integrations.PriraTor;

public class DocumentQueue
{
    public Guid Id { get; set; }
    public string Name { get; set; }
}
