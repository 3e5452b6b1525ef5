// The store of the application server's stand-in is one per run: tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
