using Xunit;

// The plug-in keeps its state in singletons and the bus stand-in is process-wide: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
