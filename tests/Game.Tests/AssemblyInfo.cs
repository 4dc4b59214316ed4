using Xunit;

// The engine stand-in keeps its scene, time and input in static state, as Unity does: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
