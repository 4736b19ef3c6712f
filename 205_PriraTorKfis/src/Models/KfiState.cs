using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Configuration.Models;

namespace PriraTor.Kfis.Models
{
    /// <summary>
    /// Mutable session state carried across KFI processing lifecycle calls.
    /// </summary>
    public class KfiState: IDisposable
    {
        // ----------------------------------------
        // Initialisation state
        // ----------------------------------------

        public bool IsInitialised { get; set; }

        /// <summary>
        /// IsCompleted and IsAborted are separate flags; nothing here keeps both from being set.
        /// </summary>
        public bool IsCompleted { get; set; }

        public bool IsAborted { get; set; }

        // ========================================
        // Field states — mutable recognition and validation state
        // ========================================

        public required IReadOnlyList<FieldState> Fields { get; set; }

        /// <summary>
        /// Groups are fixed at creation, while Fields can be replaced by RebuildFields.
        /// </summary>
        public required IReadOnlyList<GroupState> Groups { get; init; }

        // ========================================
        // Zonal page state
        // ========================================

        // Zonal page state keyed by page number.
        public required Dictionary<int, ZonalPageInfo> ZonalPages { get; set; }

        /// <summary>
        /// Rebuilds the Fields list by projecting through a new-index-to-old-index mapping.
        /// Fields that have no old source are initialised as new blank <see cref="FieldState"/>
        /// instances. Any FieldState not referenced by the map is disposed to release resources.
        /// </summary>
        public void RebuildFields(KfiConfiguration kfi, Dictionary<int, int> new_to_old_map)
        {
            // Snapshot the existing fields so we can dispose unreferenced ones after rebuild
            var fields_snapshot = Fields.ToList();

            // Result length follows the configuration's field count. Each mapped old index must be
            // inside the snapshot or the lookup throws. Two new indexes mapped to the same old
            // index share one FieldState instance.
            Fields = kfi.Fields
                .Select((field, index) =>
                    new_to_old_map.TryGetValue(index, out var old_index)
                        ? fields_snapshot[old_index]   // reuse existing FieldState
                        : new FieldState())            // new blank FieldState
                .ToList();

            // Dispose any FieldState whose old index was not mapped to a new index
            for (int i = 0; i < fields_snapshot.Count; i++)
            {
                // Any old index never used as a map value is disposed. ContainsValue scans the
                // whole map, so this loop costs fields times map size.
                if (!new_to_old_map.ContainsValue(i))
                    fields_snapshot[i].Dispose();
            }
        }

        private bool _isDisposed = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // Disposes the current Fields only; states dropped earlier were already
                    // disposed by RebuildFields.
                    Fields?.ToList()?.ForEach(f => f.Dispose());
                }

                _isDisposed = true;
            }
        }

        /// <summary>
        /// Has no finaliser, so GC.SuppressFinalize is not needed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
