// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
internal partial class DatabaseOptions
    {
        internal void LoadCondition(string p0) { throw new global::System.NotSupportedException("DatabaseOptions.LoadCondition is not available in this build."); }
    }
