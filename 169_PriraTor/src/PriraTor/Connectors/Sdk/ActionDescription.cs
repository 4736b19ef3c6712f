namespace PriraTor.Connectors.Sdk
{
    /// <summary>
    /// Names an action a connector registers: Id is the key the action is stored and looked up
    /// under, Name is shown to the user, and Description may be left empty.
    /// </summary>
    public class ActionDescription
    {
        public ActionDescription(string id, string name, string description = "")
        {
            Id = id;
            Name = name;
            Description = description;
        }

        /// <summary>An action registered without a name (the IMAP connector's imports, 133): id and name empty.</summary>
        public ActionDescription() : this("", "")
        {
        }

        public string Id { get; }
        public string Name { get; }
        public string Description { get; }
    }
}
