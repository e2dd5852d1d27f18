using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Media;

/// <summary>
/// Base class for backends. It tracks playback state and raises state, error and property events.
/// Derived classes supply OpenAsync and Volume.
/// </summary>
internal abstract class PlayerBackendBase
{
    public abstract Task OpenAsync();

    public abstract double Volume { set; }

    private BackendState _state;

    /// <summary>
    /// Occurs when the player's state changes.
    /// </summary>
    public event EventHandler<StateChangedEventArgs>? PlaybackStateChanged;

    public event EventHandler<MediaPlayerErrorEventArgs>? ErrorRaised;

    /// <summary>
    /// Gets the current state of the media player.
    /// Setting this property raises the <see cref="PlaybackStateChanged"/> event.
    /// </summary>
    public BackendState State
    {
        get => _state;
        // Setting the same state again raises nothing. Moving into Error updates the state but
        // raises no PlaybackStateChanged, so failures are reported only through ErrorRaised.
        protected set
        {
            if (_state == value)
                return;

            var oldState = _state;
            _state = value;

            if (_state != BackendState.Error)
                OnStateChanged(oldState, value);
        }
    }

    private void OnStateChanged(BackendState previous, BackendState current)
        => PlaybackStateChanged?.Invoke(this, new StateChangedEventArgs(previous, current));

    private MediaPlayerLoadedBehavior _loadedBehavior;

    protected Visual? Visual { get; }

    public MediaPlayerLoadedBehavior LoadedBehavior
    {
        get => _loadedBehavior;
        set => _loadedBehavior = value;
    }

    public async Task PrepareAsync()
    {
        // Preparing is allowed only from Opening or Stopped. In any other state the state is left
        // as it is and an error is raised.
        if (State is BackendState.Opening or BackendState.Stopped)
        {
            // Handlers see Preparing and then Prepared in turn, with a Volume notification between
            // them.
            State = BackendState.Preparing;
            OnPropertyChanged(nameof(Volume));
            State = BackendState.Prepared;
            // Opens straight away only when LoadedBehavior still holds its default value.
            if (LoadedBehavior == default)
                await OpenAsync();
        }
        else
        {
            RaiseError("Cannot prepare in current state.");
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    ///     Raises the <see cref="PropertyChanged" /> event.
    /// </summary>
    /// <param name="propertyName">The property name.</param>
    protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null)
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    /// <summary>
    ///     Sets the specified field to the specified value.
    /// </summary>
    /// <typeparam name="T">The type of the field.</typeparam>
    /// <param name="field">The field.</param>
    /// <param name="value">The value.</param>
    /// <param name="propertyName">
    ///     The name of the property associated with the field.
    /// </param>
    protected void SetProperty<T>(ref T field, T value, string? propertyName)
    {
        // When the default comparer finds the values equal, the field is left alone and no
        // notification is raised.
        if (EqualityComparer<T>.Default.Equals(field, value))
            return;

        field = value;
        OnPropertyChanged(propertyName);
    }

    /// <summary>
    /// Raises the <see cref="ErrorRaised"/> event.
    /// </summary>
    /// <param name="errorMessage">The error message.</param>
    protected void RaiseError(string errorMessage)
        => ErrorRaised?.Invoke(this, new MediaPlayerErrorEventArgs(errorMessage));
}
