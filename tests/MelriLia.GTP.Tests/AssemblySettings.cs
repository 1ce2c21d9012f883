// Windows Forms and libgdiplus under Mono are not safe to drive from several test threads at once.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
