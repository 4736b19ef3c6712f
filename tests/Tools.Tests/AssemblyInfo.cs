// The tools' entry points write to the process-wide console and keep static state (Serilog's
// Log.Logger, the tool's container), so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
