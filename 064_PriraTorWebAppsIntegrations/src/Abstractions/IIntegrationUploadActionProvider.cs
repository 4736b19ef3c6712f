/*
 * The upload action's operations. GetUploadDefaultPropertiesTemplate supplies the settings and
 * fields, and PopulateCustomFields and BrowseUploadFieldValue work over those fields.
 * UploadDocument sends one file, described by UploadFileInfo, under a template.
 */
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Integrations.Upload;

namespace PriraTor.WebApps.Integrations.Abstractions;

public interface IIntegrationUploadActionProvider
{
    Task<UploadTask> UploadDocument(UploadDefaultPropertiesTemplate configuration, UploadFileInfo fileInfo,
        CancellationToken cancellationToken);

    Task<CustomFieldDefaultProperties> PopulateCustomFields(GetCustomUploadFieldsOptions options,
        CancellationToken cancellationToken);

    Task<UploadDefaultPropertiesTemplate> GetUploadDefaultPropertiesTemplate(CancellationToken cancellationToken);

    Task<BrowseUploadFieldValueResult> BrowseUploadFieldValue(BrowseUploadFieldValueOptions options,
        CancellationToken cancellationToken);
}
