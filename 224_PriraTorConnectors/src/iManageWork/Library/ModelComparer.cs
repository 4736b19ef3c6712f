/*
 * Treats two models as equal when both are null, or both exist and have the same Id.
 */
using System.Collections.Generic;
using PriraTor.iManageWork.RestApi.Models;

namespace PriraTor.Connectors.iManageWork.Library;

class ModelComparer : IEqualityComparer<IModel> {
    public bool Equals(IModel x, IModel y) {
        if (ReferenceEquals(x, y)) return true;
        if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
            return false;

        return x.Id == y.Id;
    }

    public int GetHashCode(IModel x) {
        if (ReferenceEquals(x, null))
            return 0;

        // A null Id hashes like an empty string, which keeps two null-Id models, equal by Id, in
        // the same bucket.
        return (x.Id ?? "").GetHashCode();
    }
}
