using Xunit;

// The tests share the shell's static service manager and open windows: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
