using System.Collections.Generic;
using PriraTor.Configuration.Models;

namespace PriraTor.Kfis.Session
{
    public interface IKfiSession
    {
        /// <summary>
        /// Job event at which retained values are cleared.
        /// </summary>
        JobEvents ClearReuseValuesWhen { get; }
        IReadOnlyList<IKfiFieldSession> Fields { get; }

        /// <summary>
        /// Rebuilds the field sessions after the KFI's fields changed (KfiSession implements it; added
        /// for the build, Core's settings propagator calls it through the interface).
        /// </summary>
        void RebuildFields(KfiConfiguration kfi, Dictionary<int, int> new_to_old_map);
    }
}
