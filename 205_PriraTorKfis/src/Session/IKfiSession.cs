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
    }
}
