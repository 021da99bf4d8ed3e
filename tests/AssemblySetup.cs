// The suite keeps its state in machine-wide places (the registry, ProgramData, static settings), as the
// programs do, so the test classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
