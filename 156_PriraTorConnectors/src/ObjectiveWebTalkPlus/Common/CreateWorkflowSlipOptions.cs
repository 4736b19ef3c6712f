namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Common
{
    /// <summary>
    /// Represents options for creating a workflow slip.
    /// </summary>
    internal record CreateWorkflowSlipOptions
    {
        /// <summary>
        /// Gets the workflow reference.
        /// </summary>
        public WorkflowRef Workflow { get; init; }

        /// <summary>
        /// Gets the slip owner reference.
        /// </summary>
        public SlipOwnerRef? Owner { get; init; }

        /// <summary>
        /// Gets the prefix for the slip name.
        /// </summary>
        public string NamePrefix { get; init; }

        /// <summary>
        /// Gets the comment for the slip.
        /// </summary>
        public string? Comment { get; init; }
    }
}
