using Xunit;

// The project keeps its settings in static fields and the WinForms tests share one UI thread: run one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
