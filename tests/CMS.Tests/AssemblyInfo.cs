using Xunit;

// The log book, the user session and the connection manager are process-wide singletons.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
