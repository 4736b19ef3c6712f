namespace PriraTor.Connectors.DocuShare.Common;

/// <summary>
/// Forms settings for the options of the document object
/// </summary>
public class OutputDocumentOptions
{
    /// <summary>
    /// Gets or sets the object type on save.
    /// </summary>
    /// <value>
    /// The object type on save.
    /// </value>
    public string ObjectType { get; set; }

    /// <summary>
    /// Gets or sets the default location for saving documents.
    /// </summary>
    /// <value>
    /// The default location for saving documents.
    /// </value>
    public string DefaultCollection { get; set; }

    /// <summary>
    /// Gets or sets the custom field1 fields.
    /// </summary>
    /// <value>
    /// The custom field1 fields.
    /// </value>
    public OutputFieldOptions CustomField1 { get; set; }

    /// <summary>
    /// Gets or sets the custom field2 fields.
    /// </summary>
    /// <value>
    /// The custom field2 fields.
    /// </value>
    public OutputFieldOptions CustomField2 { get; set; }

    /// <summary>
    /// Gets or sets the custom field3 fields.
    /// </summary>
    /// <value>
    /// The custom field3 fields.
    /// </value>
    public OutputFieldOptions CustomField3 { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [automatic save document].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [automatic save document]; otherwise, <c>false</c>.
    /// </value>
    public bool AutoSaveDocument { get; set; }
}
