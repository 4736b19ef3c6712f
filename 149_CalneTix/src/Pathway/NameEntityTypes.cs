namespace CalneTix.Pathway
{
    /// <summary>The kind of name record a contact link points at: a person or a company.</summary>
    internal enum NameEntityTypes
    {
        Person,
        Company
    }
}
