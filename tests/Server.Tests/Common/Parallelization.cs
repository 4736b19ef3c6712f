// The tests start programs and web hosts on free loopback ports, and Core's AppContext is one per process:
// they run one class at a time so that a port picked as free is still free when it is bound.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
