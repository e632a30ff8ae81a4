using Xunit;

// The parts keep process-wide state (settings, the station registry, serial links, the proxy):
// the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
