/*
 * Writes a bundle's metadata as CSV to a stream. With no export config it writes two rows, the
 * names and then the values of the bundle's flat metadata items. With a config it walks the
 * configured rows in order and renders each cell as a filter template. A grid row repeats once per
 * element of a collection item, and that element is exposed to the templates as gridRow. The
 * CsvWriter owns the writer chain, so the passed stream is closed once writing ends.
 */
using PriraTor.WebApps.Administration.Pages.Shared;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util.Filter;
using CsvHelper;
using CsvHelper.Configuration;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Filter.Runtime;
using System.Globalization;

namespace PriraTor.WebApps.Indexing.Processing.Processing
{
    public class CsvBundleMetadataStrategy
    {
        private readonly FilterContextBuilderFactory _filterContextBuilderFactory = new FilterContextBuilderFactory();

        /// <summary>
        /// itemMetadata only feeds grid rows; the two rows of the default path always read
        /// file.Metadata.
        /// </summary>
        public async Task Write(IBundle file, Stream fs,
            IReadOnlyMetadataCollection? itemMetadata = null,
            MetadataExportConfig? csvOutput = null,
            FilterContextBuilder? filter = null)
        {
            if (itemMetadata == null)
                itemMetadata = file.Metadata;

            // The header record is off because every row, the name row included, is written
            // explicitly. CurrentCulture sets CsvHelper's delimiter to the culture's list
            // separator, for example a comma under en-US and a semicolon under de-DE.
            CsvConfiguration config = new CsvConfiguration(CultureInfo.CurrentCulture) { HasHeaderRecord = false, };

            using var stream = new StreamWriter(fs);
            // leaveOpen is false, so disposing the CsvWriter disposes the StreamWriter, and that
            // closes fs; the caller's stream cannot be used after Write returns.
            using var csv = new CsvWriter(stream, config, false);


            if (csvOutput == null)
            {
                foreach (var metadataItem in file.Metadata)
                {
                    // Collection and object items have no single value, so both passes skip them;
                    // that keeps the name row and the value row the same width.
                    if (metadataItem is CollectionMetadataItem || metadataItem is ObjectMetadataItem)
                        continue;

                    csv.WriteField(metadataItem.Name);
                }

                await csv.NextRecordAsync();


                // Non-single items that are not collections or objects get an empty field here so
                // the values stay in line with the names in the header row.
                foreach (var metadataItem in file.Metadata)
                {
                    if (metadataItem is CollectionMetadataItem || metadataItem is ObjectMetadataItem)
                        continue;

                    if (metadataItem is SingleMetadataItem single)
                    {
                        csv.WriteField(single.Value);
                    }
                    else
                    {
                        csv.WriteField(string.Empty);
                    }
                }
            }
            else
            {
                if (filter == null)
                    filter = _filterContextBuilderFactory.Default();

                // The context is built once, before any grid row adds its member, so header and
                // fixed-field cells cannot refer to gridRow.
                FilterHelper filterContext = new FilterHelper(filter.Build());

                foreach (var row in csvOutput.CsvMetadataTableRows)
                {
                    switch (row.RowType)
                    {
                        case CsvMetadataTableRowType.Header:
                        case CsvMetadataTableRowType.FixedField:
                            foreach (var cell in row.Cell)
                                csv.WriteField(await filterContext.Process(cell));
                            await csv.NextRecordAsync();
                            break;
                        case CsvMetadataTableRowType.Grid:
                            // First throws InvalidOperationException when no item has the row's
                            // GridFieldId.
                            var value = itemMetadata.First(y => y.Id == row.GridFieldId) as CollectionMetadataItem;
                            foreach (var collectionItem in value)
                            {
                                var obj = collectionItem as ObjectMetadataItem;
                                // The same builder is reused for every element. Removing the
                                // previous gridRow before adding the next replaces the member
                                // instead of duplicating it, and the last element's member stays
                                // on the caller's builder after Write returns.
                                filter.TryRemoveMember("gridRow");
                                filter.AddMember((MetadataObjectBuilder.ForObject("gridRow", obj)));
                                // The context is rebuilt for each element, so each CSV line
                                // renders against its own collection element.
                                FilterHelper gridFilter = new FilterHelper(filter.Build());
                                foreach (var cell in row.Cell)
                                    csv.WriteField(await gridFilter.Process(cell));
                                await csv.NextRecordAsync();
                            }

                            break;
                    }
                }
            }

            // Pushes any buffered fields to the stream before the using declarations dispose the
            // writers.
            csv.Flush();
        }


    }
}
