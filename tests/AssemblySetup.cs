using Xunit;

// The parts share singletons (MsgBox, the PSION link, the driver): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
