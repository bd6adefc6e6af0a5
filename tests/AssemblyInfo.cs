// The engine stand-in is one process-wide player: tests take turns.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
