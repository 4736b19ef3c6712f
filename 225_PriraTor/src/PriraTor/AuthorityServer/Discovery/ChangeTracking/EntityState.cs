namespace PriraTor.AuthorityServer.Discovery.ChangeTracking
{
	public enum EntityState
	{
		/// <summary>
		/// Item is not tracked
		/// </summary>
		Detached,

		/// <summary>
		/// Entity is tracked and has not been modified since last marked as unmodified
		/// </summary>
		Unmodified,

		/// <summary>
		/// Entity is tracked and has been modified since last marked as unmodified
		/// </summary>
		Modified,

		/// <summary>
		/// Entity is tracked and will be added
		/// </summary>
		Added,

		/// <summary>
		/// Entity is tracked and will be deleted
		/// </summary>
		Deleted
	}
}
