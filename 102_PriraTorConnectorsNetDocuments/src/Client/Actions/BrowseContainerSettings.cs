namespace PriraTor.Connectors.NetDocuments.Client.Actions
{
    using System = global::System;

    /// <summary>
    /// A settings object used to control how the container browse window is rendered.
    /// </summary>
    internal record BrowseContainerSettings
    {
        /// <summary>
        /// Gets or sets a value indicating whether to allow the user to browse for repositories.
        /// </summary>
        public bool BrowseRepositories { get; init; }
        /// <summary>
        /// Gets or sets a value indicating the repository display value format string.
        /// </summary>
        public string RepositoryDisplayValueFormat { get; init; }
        /// <summary>
        /// Gets or sets a value indicating the repository hidden value format string.
        /// </summary>
        public string RepositoryHiddenValueFormat { get; init; }

        /// <summary>
        /// Gets or sets a value indicating whether to allow the user to browse for cabinets.
        /// </summary>
        public bool BrowseCabinets { get; init; }
        /// <summary>
        /// Gets or sets a value indicating the cabinet display value format string.
        /// </summary>
        public string CabinetDisplayValueFormat { get; init; }
        /// <summary>
        /// Gets or sets a value indicating the cabinet hidden value format string.
        /// </summary>
        public string CabinetHiddenValueFormat { get; init; }

        /// <summary>
        /// Gets or sets a value indicating whether to allow the user to browse for workspaces.
        /// </summary>
        public bool BrowseWorkspaces { get; init; }
        /// <summary>
        /// Gets or sets a value indicating the workspace display value format string.
        /// </summary>
        public string WorkspaceDisplayValueFormat { get; init; }
        /// <summary>
        /// Gets or sets a value indicating the workspace hidden value format string.
        /// </summary>
        public string WorkspaceHiddenValueFormat { get; init; }

        /// <summary>
        /// Gets or sets a value indicating whether to allow the user to browse for folders.
        /// </summary>
        public bool BrowseFolders { get; init; }
        /// <summary>
        /// Gets or sets a value indicating the folder display value format string.
        /// </summary>
        public string FolderDisplayValueFormat { get; init; }
        /// <summary>
        /// Gets or sets a value indicating the folder hidden value format string.
        /// </summary>
        public string FolderHiddenValueFormat { get; init; }

        /// <summary>
        /// Upper bound on how many results the browse window may return. It is a plain int with no
        /// check here, so zero or a negative value is passed on as given to whatever reads it.
        /// </summary>
        public int MaxResults { get; init; }
        /// <summary>
        /// Folder the browse window starts from. It is a reference type with no initializer, so it
        /// stays null when an initializer leaves it unset. The same holds for every format string
        /// in this record.
        /// </summary>
        public string RootFolder { get; init; }

        /// <summary>
        /// Gets the settings used to control the size of the tree browse window.
        /// </summary>
        public global::PriraTor.Integrations.UI.BrowseWindow.IBrowseWindowSettings BrowseWindowSettings { get; init; }
    }
}
