/*
 * Treats two models as equal when their Id strings match, and two null models as equal too.
 */
using System.Collections.Generic;
using PriraTor.iManageWork.RestApi.Models;

namespace PriraTor.Connectors.iManageWork.Library
{
    internal class ModelComparer : IEqualityComparer<IModel>
    {
        public bool Equals(IModel x, IModel y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x is null || y is null) return false;
            return x.Id == y.Id;
        }

        public int GetHashCode(IModel x)
        {
            if (x is null) return 0;
            // A null Id hashes like an empty one, but Equals still keeps them apart.
            return (x.Id ?? "").GetHashCode();
        }
    }
}
