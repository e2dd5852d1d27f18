/// <summary>
/// The life cycle of a playback backend. The order matters: the backends compare states, so
/// everything from Initialized up to (not including) Releasing counts as ready to take a source
/// and play, and everything below Initializing may still be initialized.
/// </summary>
internal enum BackendState
{
    Uninitialized,
    Initializing,
    Initialized,
    SourceSet,
    Opening,
    Preparing,
    Prepared,
    Playing,
    Paused,
    Stopping,
    Stopped,
    Ended,
    Releasing,
    Uninitializing,
    Error
}
