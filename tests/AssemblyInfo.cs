// The engine stand-in is one static world: tests run one at a time, each resetting it first.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
