namespace CalneTix.Pathway
{
    // Information class for providing connection parameters when
    // creating a PathwayConnector object.
    internal sealed class ConnectionOptions
    {

        #region Properties

        /// <summary>
        /// Both members are required, so every ConnectionOptions must set them at construction.
        /// </summary>
        public required string DatabaseName { get; init; }

        public required bool UsingGenconDriver { get; init; }

        #endregion
    }
}
