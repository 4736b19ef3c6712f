namespace PriraTor.Connectors.Leap.Common.Upload;

/// <summary>
/// The formats of the upload's built-in fields; each name is the field type it is offered as (see UploadFieldTypes).
/// </summary>
internal enum FieldFormat
{
    String,
    Integer,
    Date,
    Guid,
}
