/*
 * Sets the internal contract for a media backend: property-change notification, events for
 * duration, failures, natural size, playback state and errors, and asynchronous lifecycle calls
 * from initialize to release.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Avalonia.Media;

internal interface IMediaBackend : INotifyPropertyChanged
{
	event EventHandler<MediaPlayerDurationChangedEventArgs> DurationChanged;
	event EventHandler<MediaPlayerErrorEventArgs> MediaFailed;
	event EventHandler<NaturalSizeChangedEventArgs> NaturalSizeChanged;
	event EventHandler<StateChangedEventArgs>? PlaybackStateChanged;
	event EventHandler<MediaPlayerErrorEventArgs>? ErrorRaised;
	/// <summary>
	/// Only the state can be read back, while load behavior and volume are write-only.
	/// </summary>
	BackendState PlaybackState { get; }
	MediaPlayerLoadedBehavior TargetLoadedBehavior { set; }
	double Volume { set; }
	Task InitializeAsync();
	Task UninitializeAsync();
	Task ResumeAsync();
	Task PrepareAsync();
	void SetMediaSource(MediaSource mediaSource);
	Task ParseMediaAsync();
	Task ReleaseAsync();
}
