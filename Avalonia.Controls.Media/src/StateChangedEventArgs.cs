using System;

/// <summary>
/// Provides data for the <see cref="PlayerBackendBase.PlaybackStateChanged"/> event.
/// </summary>
internal class StateChangedEventArgs : EventArgs
{
    /// <summary>
    /// Both states are fixed at construction; only the new state is exposed.
    /// </summary>
    private readonly BackendState _previous;
    private readonly BackendState _newState;

    /// <summary>
    /// Initializes a new instance of the <see cref="StateChangedEventArgs"/> class.
    /// </summary>
    /// <param name="previous">The player's old state.</param>
    /// <param name="current">The player's new state.</param>
    public StateChangedEventArgs(BackendState previous, BackendState current)
    {
        // PlayerBackendBase never raises this event with Error as the new state, because its State
        // setter skips the event for Error.
        _previous = previous;
        _newState = current;
    }

    /// <summary>
    /// Gets the player's new state.
    /// </summary>
    public BackendState NewState => _newState;
}
