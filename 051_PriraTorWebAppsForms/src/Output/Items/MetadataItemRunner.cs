/*
 * Writes one metadata file for an output item into the given directory, as XML, JSON or CSV
 * depending on the item's format type. The file name comes from the item's Name run through a
 * filter that can see the bundle, its metadata and the form token; it falls back to the bundle id,
 * and the extension is always replaced to match the format. The file is created, truncated and
 * written by the matching strategy on a thread-pool task; if writing fails, the partial file is
 * deleted on a best-effort basis and the error is rethrown. XmlBundleMetadataStrategy serialises
 * the info, metadata and history sections separately and grafts their roots under one element.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Net.Mime;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using System.Xml;
using CsvHelper;
using CsvHelper.Configuration;
using PriraTor.WebApps.Administration.Metadata.Formats;
using PriraTor.WebApps.Administration.Metadata.Formats.Csv;
using PriraTor.WebApps.Administration.Metadata.Formats.Json;
using PriraTor.WebApps.Administration.Metadata.Formats.Xml;
using PriraTor.WebApps.Administration.Pages.Forms.OutputItems;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement.Bundle;
using PriraTor.WebApps.FileManagement.Bundle.Forms;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Xml;
using PriraTor.WebApps.Serialization.Readers;
using PriraTor.WebApps.Util.FileSystem;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;
using Newtonsoft.Json;
using Serilog;
using MetadataCollection = PriraTor.WebApps.Metadata.Values.MetadataCollection;

namespace PriraTor.WebApps.Forms.Output.Items;

/// <summary>
/// A runner that takes in the profile for a metadata output item,
/// and then writes it to a file in the correct format to the given directoryInfo
/// Profile specifies the Xml, json or csv format
/// Directory info specifies the directory path and name to write the file to
/// </summary>
public class MetadataItemRunner : IOutputItemRunner<IMetadataOutputItem>
{
    /// <summary>
    /// Uses the static Serilog logger with this type as context, not an injected logger.
    /// </summary>
    private readonly ILogger _logger = Log.ForContext<MetadataItemRunner>();

    /// <summary>
    /// Each strategy is created once per runner instance and reused across every Run call.
    /// </summary>
    private readonly XmlBundleMetadataStrategy _xmlStrategy = new();
    private readonly JsonBundleMetadataStrategy _jsonStrategy = new();
    private readonly CsvBundleMetadataStrategy _csvStrategy = new();

    /// <summary>
    /// The file name is resolved before any file is created. Creation errors are logged and
    /// rethrown with no cleanup, whereas write errors delete the file.
    /// </summary>
    public async Task Run(IDirectoryInfo outputDirectory, IMetadataOutputItem itemType, IBundle submission, CancellationToken ct)
    {

        var path = await getFilename(submission, itemType);

        IFileInfo file;
        Stream fs;
        try
        {
            file = outputDirectory.CreateFile(path, true);
            // Truncate clears any content left in an existing file of the same name, so a shorter
            // write leaves no stale trailing bytes.
            fs = file.Open(FileMode.Truncate, FileAccess.Write);
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to create output item file {name} at {directory}", path, outputDirectory.FullName);
            throw;
        }

        try
        {
            using (fs)
            {
                // Dispatch is by the runtime type of the format, and only the CSV case needs the
                // concrete instance for its table rows. An unknown format type throws inside the
                // try block, so the empty file is removed.
                switch (itemType.Format)
                {
                    case XmlMetadataFormat:
                        await generateXml(fs, itemType, submission);
                        break;
                    case JsonMetadataFormat:
                        await generateJson( fs, itemType, submission);
                        break;
                    case CsvMetadataFormat csv:
                        await generateCsv(fs, itemType, submission, csv);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to write output metadata file");
            tryCleanup(file);
            throw;
        }
        finally
        {
            fs?.Dispose();
        }

        _logger.Debug("Metadata file {path} successfully written", file.FullName);
    }

    /// <summary>
    /// The "form" object with a token member lets a name template refer to the form token alongside
    /// bundle and metadata values. The processed result is cast to string.
    /// </summary>
    private async Task<string> processFilter(string input, IBundle submission)
    {
        var filterContext = new FilterContextBuilderFactory().Default()
            .AddBundle(submission)
            .AddMetadata(submission.Metadata)  ;

        //Add additional form information
        filterContext.AddMember(new FilterObjectData("form",null,null)
        {
            new FilterPrimitive<string>("token",(submission as FormBundle).Info.Token,null,null),
        });

        var helper = new FilterHelper(filterContext.Build());

        return (string)await helper.Process(input);
    }

    /// <summary>
    /// Examples: an empty Name with Id "abc" and a JSON format gives "abc.json"; a Name that
    /// filters to "report.txt" gives "report" and then "report.json"; a Name that filters to an
    /// empty string falls back to the Id.
    /// </summary>
    private async Task<string> getFilename(IBundle submission, IMetadataOutputItem itemType)
    {
        // Starts as "xml", so a format type not matched below still gets an xml name; Run's switch
        // then rejects that format.
        var fileExtension = "xml";
        switch (itemType.Format)
        {
            case XmlMetadataFormat:
                fileExtension = "xml";
                break;
            case JsonMetadataFormat:
                fileExtension = "json";
                break;
            case CsvMetadataFormat:
                fileExtension = "csv";
                break;
            default:
                break;
        }
        
        if (string.IsNullOrEmpty(itemType?.Name)) 
            return Path.ChangeExtension(submission.Info.Id, fileExtension);
        
        var filename = submission.Info.Id;
        
        if(!string.IsNullOrEmpty(itemType.Name))
        {
            var val = await processFilter(itemType.Name, submission);
            if (!string.IsNullOrEmpty(val))
                filename = val;
            else
                filename = submission.Info.Id;

            // Dropping any directory part and extension keeps the file inside outputDirectory and
            // lets ChangeExtension apply the format's extension; for example,
            // "reports/summary.txt" becomes "summary", then "summary.csv".
            filename = Path.GetFileNameWithoutExtension(filename);
        }

        return Path.ChangeExtension(filename, fileExtension);
    }

    /// <summary>
    /// Best-effort cleanup: a delete failure is only logged as a warning, so the original write
    /// error is still the one rethrown.
    /// </summary>
    private void tryCleanup(IFileSystemInfo file)
    {
        _logger.Debug("Attempting file cleanup");
        try
        {
            file.Delete();
        }
        catch (Exception e)
        {
            _logger.Warning(e, "Failed file cleanup. Leaving in-place");
        }
    }

    private Task generateXml(Stream fs, IMetadataOutputItem itemType, IBundle submission)
    {
       // The item's raw, unfiltered Name is passed as the override for the XML Name element.
       return  Task.Run( ()=> _xmlStrategy.Write(submission, fs, itemType.Name));
    }

    private Task generateJson(Stream fs, IMetadataOutputItem itemType, IBundle submission)
    {
        return Task.Run( ()=> _jsonStrategy.Write(submission, fs, itemType.Name));
    }

    /// <summary>
    /// Builds the same filter context as processFilter but leaves it unbuilt, handing it with the
    /// configured table rows to the CSV strategy.
    /// </summary>
    private Task generateCsv(Stream fs, IMetadataOutputItem itemType, IBundle submission, CsvMetadataFormat format)
    {
        return Task.Run(async () =>
        {
            var filterContext = new FilterContextBuilderFactory().Default()
                .AddBundle(submission)
                .AddMetadata(submission.Metadata) ;
            
            //Add additional form information
            filterContext.AddMember(new FilterObjectData("form",null,null)
            {
                new FilterPrimitive<string>("token",(submission as FormBundle).Info.Token,null,null),
            });

            await _csvStrategy.Write(submission, fs, format.CsvMetadataTableRows, filterContext);
        });
    }
}

/// <summary>
/// Writes one XML document with an "NORVETRA-Form" root that holds the bundle info, the metadata and the
/// history, in that order.
/// </summary>
public class XmlBundleMetadataStrategy
{
    private readonly XmlBundleInfoReader _infoReader = new();
    private readonly ITypeReader<IMetadataCollection> _metadataReader = new XmlMetadataReader();
    private readonly XmlHistoryReader _historyReader = new(null);

    /// <summary>
    /// Each section is written by its reader into a memory stream, rewound, reloaded as an
    /// XDocument, and its root appended, so the output order is info, metadata, history. Only the
    /// assembled element is written to the caller's stream, at the end.
    /// </summary>
    public void Write(IBundle file, Stream fs, string? filenameOverride = null)
    {
        var outputSettings = new XmlWriterSettings() {Indent = true};
        using var xw = XmlWriter.Create(new StreamWriter(fs), outputSettings);
        var txml = new System.Xml.Linq.XElement("NORVETRA-Form");

        using (var infoMemStream = new MemoryStream())
        {
            _infoReader.Write(file.Info, infoMemStream);
            infoMemStream.Position = 0;
            var infoXml = System.Xml.Linq.XDocument.Load(infoMemStream);
            
            // The Name element is added only when the bundle's subject has a file; with no
            // override and Id "abc" its value is "abc.xml".
            if(file.Subject.File != null)
                infoXml.Root.Add(new System.Xml.Linq.XElement("Name", filenameOverride ?? file.Info.Id + ".xml"));
            
            // Only form bundles get a Token element; other bundle types skip it.
            if(file is FormBundle)
                infoXml.Root.Add(new System.Xml.Linq.XElement("Token", ((file.Info as FormInfoCollection).Token)));
            
            txml.Add(infoXml.Root);
        }

        using (var mdMemStream = new MemoryStream())
        {
            _metadataReader.Write(file.Metadata, mdMemStream);
            mdMemStream.Position = 0;
            var mdXml = System.Xml.Linq.XDocument.Load(mdMemStream);
            
            txml.Add(mdXml.Root);
        }
        
        using (var memStream = new MemoryStream())
        {
            _historyReader.Write(file.History, memStream);

            memStream.Position = 0;
            var xml = System.Xml.Linq.XDocument.Load(memStream);

            txml.Add(xml.Root);
        }
        
        txml.WriteTo(xw);
    }
}
