/*
 * Writes a bundle's metadata to a stream as CSV without a header record. Without a layout, it
 * writes one row of field names and one row of values for the simple fields. With a layout, each
 * configured row's cells are evaluated as filter templates. A collection row repeats once per grid
 * entry, with that entry exposed to the templates as "gridRow".
 */
using CsvHelper;
using CsvHelper.Configuration;
using PriraTor.WebApps.Administration.Pages.Shared;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Xml;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Serialization.Readers;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Util.Formatting;
using PriraTor.WebApps.Util.Metadata.Model;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Forms.Output.Items;

public class CsvBundleMetadataStrategy
{
    private readonly ITypeReader<IMetadataCollection> _metadataReader = new XmlMetadataReader();
    private readonly FilterContextBuilderFactory _filterContextBuilderFactory = new FilterContextBuilderFactory();

    public async Task Write(IBundle file, Stream fs, IEnumerable<CsvMetadataTableRow> csvOutput = null, FilterContextBuilder filter = null)
    {

        var formMetadata = file.Metadata;
        
        var csvConfiguration = new CsvConfiguration(CultureInfo.CurrentCulture)
        {
            HasHeaderRecord = false,
        };

        // Disposing the writer at the end also closes fs, so the stream cannot be reused after
        // Write returns.
        using (var writer = new StreamWriter(fs))

        using (var csv = new CsvWriter(writer, csvConfiguration))
        {

            // The fallback layout skips collection and object items in both rows so that the names
            // and values stay aligned column by column.
            if (csvOutput == null || !csvOutput.Any())
            {

                foreach (var item in file.Metadata)
                {
                    if (item is CollectionMetadataItem || item is ObjectMetadataItem)
                        continue;
                    csv.WriteField(item.Name);
                }

                await csv.NextRecordAsync();

                foreach (var item in file.Metadata)
                {
                    if (item is CollectionMetadataItem || item is ObjectMetadataItem)
                        continue;
                    if (item is SingleMetadataItem i)
                        csv.WriteField(i.Value);
                    else
                        csv.WriteField(string.Empty);
                }
            }
            else
            {

                // A null builder is replaced with the default one here, so the collection branch
                // below always has a builder to rebind.
                if(filter == null)
                    filter = _filterContextBuilderFactory.Default();
                
                FilterHelper filterContext = new FilterHelper(filter.Build());

                foreach (var row in csvOutput)
                {

                    switch (row.RowType)
                    {
                        // Header and data rows are handled the same way: each cell is a template
                        // resolved against the bundle-level context.
                        case CsvMetadataTableRowType.Header:
                        case CsvMetadataTableRowType.Row:

                            foreach (var c in row.Cell)
                            {
                                csv.WriteField(await filterContext.Process(c, false));
                            }

                            await csv.NextRecordAsync();
                            break;

                        case CsvMetadataTableRowType.Collection:


                            // The grid field is looked up by id across all of the form metadata;
                            // First throws when no item has that id.
                            var collectionMetadata = formMetadata.First(y => y.Id == row.GridFieldId) as CollectionMetadataItem;

                            foreach (var gridItem in collectionMetadata)
                            {
                                var item = gridItem as ObjectMetadataItem;
                                // The previous entry is removed before the next one is added, so
                                // each entry's cells see only their own row; the builder is the
                                // caller's, so the last "gridRow" stays on it afterwards.
                                filter.TryRemoveMember("gridRow");
                                filter.AddMember(MetadataObjectBuilder.ForObject("gridRow", item));
                                FilterHelper gridFilter =
                                    new FilterHelper(filter.Build());

                                foreach (var c in row.Cell)
                                {

                                    csv.WriteField(await gridFilter.Process(c, false));

                                }

                                await csv.NextRecordAsync();
                            }

                            break;


                    }

                }

            }


            csv.Flush();
        }

    }
    
}
