using PriraTor.ObjectiveEcmApi.Models.Requests;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;

/// <summary>
/// Manages the formatting of objective fields before they are used in <see cref="RequestNewDocument"/>
/// </summary>
internal interface ICatalogueFieldValueFormatter
{
    /// <summary>
    /// Formats and returns the list of field values from the supplied list
    /// </summary>
    /// <param name="catalogue_field">The catalogue field reference</param>
    /// <param name="input_value">The value of the field</param>
    /// <param name="upload_field_type">Indicates the type of upload field</param>
    Task<IReadOnlyList<RequestFieldValue>> FormatValue (CatalogueFieldReference catalogue_field, string input_value, string upload_field_type);
}
