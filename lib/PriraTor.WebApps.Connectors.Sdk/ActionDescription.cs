namespace PriraTor.WebApps.Connectors.Sdk
{
    /// <summary>
    /// How a connector names one action it registers.
    /// </summary>
    public class ActionDescription
    {
        public ActionDescription(string id, string name, string description = "")
        {
            Id = id;
            Name = name;
            Description = description;
        }

        public string Id { get; }

        public string Name { get; }

        public string Description { get; }
    }
}
