namespace CalneTix.Pathway
{
    /// <summary>
    /// Identifies a Pathway Customer Service Request.
    /// </summary>
    /// <param name="Value">The primary key of the Customer Service Request.</param>
    internal record CustomerServiceRequestReference(string Value);
}
