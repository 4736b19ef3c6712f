/*
 * Tests the upload index files and the field validator. A CSV or XML index file is opened and its
 * current record is read. The test then moves to the next record and saves, and the file's content
 * or existence shows what was kept. GetValue picks its source by the UploadFieldSources argument.
 * Each IndexFileTests instance writes into its own temporary folder, which Dispose deletes with
 * its contents.
 */
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Uploads;
using PriraTor.Placeholders;
using PriraTor.Uploads;
using PriraTor.Uploads.InputData;

namespace Routing.Tests.Uploads;

public sealed class IndexFileTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory("h5-uploads-").FullName;
    /// <summary>
    /// Shared by all tests, since GetValue takes the replacer as an argument and the replacer holds
    /// no per-test data.
    /// </summary>
    private static readonly PlaceholderReplacer Replacer = new(NullLogger.Instance);

    public void Dispose() => Directory.Delete(_folder, true);

    private string Write(string name, string text)
    {
        var path = Path.Combine(_folder, name);
        File.WriteAllText(path, text);
        return path;
    }

    [Fact]
    public void A_csv_index_file_is_read_record_by_record_and_keeps_the_unread_rows()
    {
        // The quoted field holds a comma and must stay one value. A blank line and a "# note" row
        // sit between the two data rows.
        var path = Write("index.csv", "a.pdf,\"Smith, J\",42\n\n# note\nb.pdf,Jones,7");
        IUploadIndexFile file = new CsvIndexFile(path, NullLogger.Instance);

        Assert.True(file.OpenFile());
        var first = file.CurrentRecord;
        // Column 1 of the first row comes back without its surrounding quotes.
        Assert.Equal("Smith, J", first.GetValue(UploadFieldSources.Index, null, 1, null, Replacer));
        Assert.Equal("fixed", first.GetValue(UploadFieldSources.Static, "fixed", 0, null, Replacer));
        Assert.Equal(string.Empty, first.GetValue(UploadFieldSources.None, "x", 0, null, Replacer));
        // A CSV record refuses an XML root path source.
        Assert.Throws<NotSupportedException>(() => first.GetValue(UploadFieldSources.XmlPathRoot, null, 0, "/a", Replacer));

        Assert.True(file.ReadNextRecord());
        // After moving on, the current record is one that can be ignored.
        Assert.True(file.CurrentRecord.CanIgnore);
        Assert.True(file.SaveChanges());

        // After saving, the row that was read and the blank line are gone. The rows from "# note"
        // on are written back, joined by the platform newline.
        Assert.Equal("# note" + Environment.NewLine + "b.pdf,Jones,7", File.ReadAllText(path));
    }

    [Fact]
    public void A_csv_index_file_with_no_rows_left_is_deleted_on_save()
    {
        // A one-row file: once its only row is read, nothing is left to keep, so saving removes
        // the file.
        var path = Write("single.csv", "a.pdf,1");
        var file = new CsvIndexFile(path, NullLogger.Instance);

        file.OpenFile();
        file.ReadNextRecord();

        Assert.True(file.SaveChanges());
        Assert.False(File.Exists(path));
    }

    [Fact]
    public void Xml_records_give_values_by_name_relative_path_and_document_path()
    {
        var path = Write("index.xml", "<Batch id=\"B7\"><Document Name=\"a.pdf\"><Pages><Page>3</Page></Pages></Document><Document Name=\"b.pdf\"/></Batch>");
        // XPath selects the record elements, so each Document element is one record.
        var file = new XmlIndexFile(path, NullLogger.Instance) { XPath = "/Batch/Document" };

        Assert.True(file.OpenFile());
        var record = file.CurrentRecord;

        Assert.Equal("a.pdf", record.GetValue(UploadFieldSources.XmlName, null, 0, "Name", Replacer));
        // XmlPath is relative to the current Document. XmlPathRoot below is absolute from the
        // document root, which is how it reaches the Batch attribute.
        Assert.Equal("3", record.GetValue(UploadFieldSources.XmlPath, null, 0, "Pages/Page", Replacer));
        Assert.Equal("B7", record.GetValue(UploadFieldSources.XmlPathRoot, null, 0, "/Batch/@id", Replacer));
        Assert.Single(record.GetXmlRecords(UploadFieldSources.XmlPath, "Pages/Page"));

        file.ReadNextRecord();
        Assert.Equal("b.pdf", file.CurrentRecord.GetValue(UploadFieldSources.XmlName, null, 0, "Name", Replacer));
    }
}

public class UploadFieldValidatorTests
{
    private static UploadFieldInternal Field(string name, string value, bool ignored = false, int max = 0) => new()
    {
        FieldName = name, Value = value, ObjectType = UploadFieldObjectTypes.FieldObjectType, UserMandatory = true, IsIgnored = ignored, UserMaxLength = max,
    };

    [Fact]
    public void Mandatory_fields_must_be_used_filled_and_within_their_length()
    {
        // There are four fields: one ignored, one of only spaces, one of six characters over a
        // maximum of three, and one that passes. That gives three errors.
        var set = new UploadFieldInternal
        {
            ObjectType = UploadFieldObjectTypes.FieldSetObjectType,
            Fields = [Field("Ignored", "x", ignored: true), Field("Blank", "   "), Field("Long", "abcdef", max: 3), Field("Fine", "abc", max: 3)],
        };

        var errors = new BasicUploadFieldInternalValidator(NullLogger.Instance).ValidationErrors(set);

        Assert.Equal(3, errors.Count);
        Assert.Contains(errors, e => e.Contains("'Ignored' is ignored"));
        Assert.Contains(errors, e => e.Contains("'Blank' is blank"));
        Assert.Contains(errors, e => e.Contains("'Long' is 6 characters long"));
    }
}
