/*
 * Writers of a bundle's indexing metadata to a target stream. One Write takes the V1
 * ProcessorStageContext, one the ProcessorStageV2Context, WriteCsv also takes an export config and
 * a filter builder, and the last Write needs only the bundle, stream and name.
 */
using Aspose.Pdf;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Shared;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement.Domain;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.Processor;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2;
using PriraTor.WebApps.Indexing.ReadModel.Items;
using PriraTor.WebApps.Util.Filter;
using Microsoft.EntityFrameworkCore;
using Microsoft.ML.Data;
using System.Web;
using PriraTor.WebApps.Util.Templates;
using Microsoft.IdentityModel.Tokens;
using Serilog.Filters;

namespace PriraTor.WebApps.Indexing.Processing.Processing
{
    public interface IIndexingMetadataOutputStrategy
    {
        Task Write(IBundle file, IIndexingPage page, ProcessorStageContext context, Stream ms, string filename = null);

        Task Write(IBundle file, IIndexingPage page, ProcessorStageV2Context context, Stream target, string fileInfoName);

        /// <summary>
        /// Only the V2 context has a CSV form, and it is the only member that takes a
        /// MetadataExportConfig and a FilterContextBuilder.
        /// </summary>
        Task WriteCsv(IBundle file, IIndexingPage page, ProcessorStageV2Context context, Stream target, MetadataExportConfig outputConfig, FilterContextBuilder filter);

        /// <summary>
        /// filename is required here, while the V1 overload lets it default to null.
        /// </summary>
        Task Write(IBundle file, Stream target, string filename);
    }
}
