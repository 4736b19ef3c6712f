using System;

namespace PriraTor.Placeholders
{
    /// <summary>
    /// Flag values can be combined, so a definition can apply in several stages at once.
    /// </summary>
    [Flags]
    public enum PlaceholderScopes
    {
        None = 0,
        PreInput = 1 << 0,
        PostInput = 1 << 1,
        StampText = 1 << 2,
        FieldOutput = 1 << 3,
        Output = 1 << 4,
        /// <summary>
        /// KFI stages after the fields are processed: index file output and its conditions.
        /// </summary>
        KfiPostProcessing = 1 << 5,
        KfiPostProcessingConditions = 1 << 6,
        /// <summary>
        /// The scan line printed on scanned pages, and the batch being scanned.
        /// </summary>
        ScanLine = 1 << 7,
        Batch = 1 << 8,
        /// <summary>
        /// Covers every stage except PreInput.
        /// </summary>
        DocumentLifeTime = PostInput | StampText | FieldOutput | Output,
        OutputOnly = Output | FieldOutput,
        All = PreInput | PostInput | StampText | FieldOutput | Output | KfiPostProcessing | KfiPostProcessingConditions | ScanLine | Batch,
        /// <summary>
        /// Available everywhere.
        /// </summary>
        Global = All,
        // Names Core (110) uses; new members.
        Actions = 512,
        AllScopes = All,
        AllScopesExceptGlobal = 2048,
        Application = 4096,
        Document = 8192,
        DocumentSplitting = 16384,
        External = 32768,
        Field = 65536,
        Folder = 131072,
        Internal = 262144,
        JobConfiguration = 524288,
        OnField = 1048576,
        OnFieldAsset = 2097152,
        OnImport = 4194304,
        OnOutput = 8388608,
        Page = 16777216,
        Script = 33554432,
        Scripting = 67108864,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Input = 134217728,
        Prohibited = 268435456,
        SystemItem = 536870912,
        System = SystemItem,
        // The run-command editor's name for the placeholders that hold for the whole process (Core's application scope).
        Process = Application,
    }
}
