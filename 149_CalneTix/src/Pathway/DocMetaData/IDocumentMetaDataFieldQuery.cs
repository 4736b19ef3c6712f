namespace CalneTix.Pathway.DocMetaData
{
    /// <summary>Reads one field's value out of a document's metadata (XML or host-application form).</summary>
    internal interface IDocumentMetaDataFieldQuery
    {
        string QueryValue(string field_name);
    }
}
