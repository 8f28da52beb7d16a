// Tests share static state (singletons, GlobalEventManager), so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
