using Xunit;

// The tests share the shell's static service manager: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
