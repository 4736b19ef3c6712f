/*
 * Reads field values and processed or skipped flags by field index; only the skipped flag can be
 * written back. Std aliases System.String.
 */
using PriraTor.Configuration.Models;
using PriraTor.Kfis.Behaviours;
using PriraTor.Kfis.Contexts;
using PriraTor.Recognition;
using KfiModels = PriraTor.Kfis.Models;

namespace PriraTor.Kfis
{
    using Std = System.String;
    public interface IFieldValueProxy
    {
        Std FieldValue(int field_index);

        bool IsFieldProcessed(int field_index);

        bool WasFieldSkipped(int field_index);
        void SetWasFieldSkipped(int field_index, bool was_skipped);
    }
}
