namespace PriraTor.Connectors.Box.Library
{
    /// <summary>
    /// Supplies access tokens; callers check CanBeInvalidated before asking for a token to be invalidated.
    /// </summary>
    public interface ISession
    {
        Task<string?> GetAccessTokenAsync(CancellationToken cancellation_token = default);

        bool CanBeInvalidated { get; }

        Task InvalidateAsync(CancellationToken cancellation_token = default);
    }

    public delegate Task<ClientResult> ParamsAction();

    public delegate Task<ClientResult<T>> ParamsAction<T>();
}
