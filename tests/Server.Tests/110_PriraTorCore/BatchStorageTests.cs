/*
 * Builds a batch with one input document and serialises it to the storage model. The input
 * document's file was created from a parent file and also has an index file. The test then loads
 * the batch back using a save record and checks that both links survive. Since loading yields new
 * objects, the links are compared by Guid.
 */
using NodaTime;
using NodaTime.Text;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Serialisation;
using PriraTor.Core.Documents.Serialisation.StorageModelSerialiser;
using PriraTor.Documents;

namespace Server.Tests.PriraTorCore;

/// <summary>
/// A saved batch stores every file its input documents refer to, so it loads back.
/// </summary>
public class BatchStorageTests
{
    [Fact]
    public void Batch_whose_input_has_a_parent_file_and_an_index_file_loads_back_after_saving()
    {
        var parent = SourceFile.CreateNew(new SourceDetailsFileSystem { OriginalLocation = "/in/a.zip" }, FileSources.Copied, null, null);
        // The last argument makes parent the file this one was created from. Parent is not added
        // to the batch directly; it is reached only through the child.
        var child = SourceFile.CreateNew(new SourceDetailsFileSystem { OriginalLocation = "/in/a.pdf" }, FileSources.Copied, null, null, parent);
        var index = SourceFile.CreateNew(new SourceDetailsFileSystem { OriginalLocation = "/in/a.xml" }, FileSources.Copied, null, null);
        var batch = Batch.CreateNew(BatchSources.ImportFile, "/in");
        batch.InputDocuments!.Add(new InputDocument { SourceFile = child, IndexFile = index });

        var model = StorageModelSerialiser.Serialise(batch, NullJobBatchExtendedStorageModelSerialiser.Instance, NullJobDocumentExtendedPropertiesSerialiser.Instance);
        // Saved holds the current instant in extended ISO text. The other fields are filled with
        // plain values so the record is complete.
        var record = new BatchSerialisationRecordStorageModel
        {
            Saved = InstantPattern.ExtendedIso.Format(SystemClock.Instance.GetCurrentInstant()),
            Version = "1", UserName = "user", UserFullName = "User", MachineName = "machine", KeptReason = string.Empty, Kept = false
        };
        var loaded = StorageModelSerialiser.Deserialise(model, record, NullJobBatchExtendedStorageModelSerialiser.Instance, NullJobDocumentExtendedPropertiesSerialiser.Instance);

        var input = Assert.Single(loaded.InputDocuments!);
        // The loaded child must still point to the parent, matched by Guid.
        Assert.Equal(parent.Guid, input.SourceFile.CreatedFrom.Guid);
        Assert.Equal(index.Guid, input.IndexFile!.Guid);
    }
}
