/*
 * Returns the KFI properties stored for a uid, adding new ones on the first request, with a single
 * dictionary lookup through CollectionsMarshal.GetValueRefOrAddDefault.
 */
using PriraTor.Kfis.Documents.Models;

namespace PriraTor.Core.Documents.Contexts.Extensions;

public static class BatchContextExtensions
{
    public static BatchPropertiesForKfi GetOrCreateBatchPropertiesForKfi(this BatchContext batch_context, Guid uid)
    {
        ref var batch_properties_for_kfi = ref System.Runtime.InteropServices.CollectionsMarshal.GetValueRefOrAddDefault(
            batch_context.BatchPropertiesForKfi,
            uid,
            out var exists);

        // A newly added slot holds null until this write, and the dictionary must not change
        // between taking the ref and writing through it.
        if (!exists)
        {
            batch_properties_for_kfi = new BatchPropertiesForKfi();
        }

        return batch_properties_for_kfi;
    }
}
