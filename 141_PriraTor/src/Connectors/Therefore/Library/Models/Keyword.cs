namespace PriraTor.Connectors.Therefore.Library.Models
{
    /// <summary>
    /// Name and numeric identifier of one dropdown keyword; ToString shows them as "Name [Id]",
    /// e.g. "Open [12]".
    /// </summary>
    public class Keyword
    {
        public Keyword(string name, int id)
        {
            Name = name;
            Id = id;
        }

        public string Name { get; set; }
        public int Id { get; set; }

        public override string ToString()
        {
            return $"{Name} [{Id}]";
        }
    }

    internal class KeywordValue
    {
        public KeywordValue(int id, string name, bool auto_create)
        {
            Id = id;
            Name = name;
            AutoCreate = auto_create;
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public bool AutoCreate { get; set; }
    }
}
