namespace PriraTor.WebApps.Pages;

public class Page
{
    /// <summary>
    /// Callers cannot create pages directly. Instances come from the client or from subclasses.
    /// </summary>
    protected internal Page()
    {
    }

    /// <summary>
    /// Name of page
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Unique identifier of the page
    /// </summary>
    public string Id { get; set; }

    public virtual string Type { get; set; }
}
