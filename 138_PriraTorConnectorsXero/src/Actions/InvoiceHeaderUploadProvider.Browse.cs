using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Upload;
using PriraTor.WebApps.Connectors.Sdk.Actions.StaticValueBrowse;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;

namespace PriraTor.Connectors.Xero.Actions
{
    internal partial class InvoiceHeaderUploadProvider
    {
        /// <summary>The invoice header's fields take typed or mapped values: none is browsed.</summary>
        public IStaticValueBrowseProvider? CreateBrowseProviderForField(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, ISettings uploadSettings, ITargetField field, IFieldSet fieldSet) => null;
    }
}
