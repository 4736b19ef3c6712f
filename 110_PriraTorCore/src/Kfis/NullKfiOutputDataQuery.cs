/*
 * Null-object IKfiOutputDataQuery whose Query returns null, shared through the single Instance
 * since the constructor is private.
 */
using PriraTor.Integrations.Kfi.Contracts;

namespace PriraTor.Core.Kfis;

public class NullKfiOutputDataQuery : IKfiOutputDataQuery {

    public KfiOutputData Query() {
        return null;
    }

    public static NullKfiOutputDataQuery Instance { get; } = new NullKfiOutputDataQuery();

    private NullKfiOutputDataQuery() {
    }
}
