/*
 * Records who put a form on hold and their comment; Form's hold handler fills it in.
 */
namespace PriraTor.WebApps.Forms.Domain.Entities;

public class Held
{
    public string? By { get; internal set; }

    public string? Comment { get; internal set; }

    public Held()
    {
    }
}
