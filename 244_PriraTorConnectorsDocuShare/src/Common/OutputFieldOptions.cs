using PriraTor.Connectors.DocuShare.Library;

namespace PriraTor.Connectors.DocuShare.Common;

/// <summary>
/// Forms settings for the options of the document custom fields
/// </summary>
public class OutputFieldOptions
{
    /// <summary>
    /// Gets or sets the name of the field.
    /// </summary>
    /// <value>
    /// The name of the field.
    /// </value>
    public string FieldName { get; set; }

    /// <summary>
    /// Gets or sets the type of the field.
    /// </summary>
    /// <value>
    /// The type of the field.
    /// </value>
    public PropertyTypes FieldType { get; set; }

    /// <summary>
    /// Gets or sets the length of the maximum.
    /// </summary>
    /// <value>
    /// The length of the maximum.
    /// </value>
    public int MaxLength { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="OutputFieldOptions"/> is mandatory.
    /// </summary>
    /// <value>
    ///   <c>true</c> if [mandatory]; otherwise, <c>false</c>.
    /// </value>
    public bool Mandatory { get; set; }

    /// <summary>
    /// Gets or sets the default values list.
    /// </summary>
    /// <value>
    /// The default values list.
    /// </value>
    public string[] DefaultValues { get; set; }        
}
