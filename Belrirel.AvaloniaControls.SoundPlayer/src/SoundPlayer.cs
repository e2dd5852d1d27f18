/*
 * Plays cached sound bytes through one audio engine and playback device shared by every
 * SoundPlayer instance, with a static reference count deciding when they are created and torn
 * down. PlaySound wraps the bytes in a provider and player, attaches the player to the device's
 * master mixer and returns a PlaybackHandle through which StopSound reaches it. Finished players
 * detach themselves; Dispose stops all sounds, then releases the engine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SoundFlow.Components;
using SoundFlow.Providers;
using Belrirel.Ui.Shared.UserConfiguration;
using SoundFlow.Backends.MiniAudio;
using SoundFlow.Abstracts.Devices;
using SoundFlow.Enums;
using SoundFlow.Structs;
using SoundFlowPlayer = SoundFlow.Components.SoundPlayer;

namespace Belrirel.AvaloniaControls.SoundPlayer;

public class SoundPlayer : ISoundPlayer, IDisposable
{
	readonly ISoundCache _soundCache;
	static MiniAudioEngine? _audioEngine;
	static AudioPlaybackDevice? _device;
	/// <summary>
	/// Used both to open the device and for every player: 44.1 kHz, 32-bit float, mono.
	/// </summary>
	static readonly AudioFormat _format = new() { SampleRate = 44100, Format = SampleFormat.F32, Channels = 1 };
	/// <summary>
	/// The constructor adds one and Dispose subtracts one, so the engine lives while any instance
	/// is undisposed.
	/// </summary>
	static int _engineRefCount;
	readonly List<SoundFlowPlayer> _activePlayers = [];
	readonly Lock _playersLock = new();
	static readonly Lock _engineLock = new();
	bool _disposed;

	public SoundPlayer(ISoundCache soundCache)
	{
		_soundCache = soundCache;
		AcquireEngine();
	}

	public Task<ISound> PlaySound(Sound sound)
	{
		// When sound is off or this instance is disposed, the result is a null handle, which
		// StopSound then ignores.
		if (!UserConfig.Settings.Sound.IsEnabled || _disposed)
			return Task.FromResult<ISound>(null!);

		var source = new AssetDataProvider(_audioEngine!, _soundCache.GetSoundBytes(sound))
		{
		};

		var player = new SoundFlowPlayer(_audioEngine!, _format, source)
		{
			Name = sound.ToString(),
		};

		// Set on the shared mixer at each play, so a setting of 75 gives 0.75 and also affects
		// sounds already playing.
		_device!.MasterMixer.Volume = UserConfig.Settings.Sound.Volume / 100f;
		_device.MasterMixer.AddComponent(player);

		using (_playersLock.EnterScope())
		{
			_activePlayers.Add(player);
		}

		player.Play();

		// Auto-cleanup when playback finishes.
		player.PlaybackEnded += (_, _) =>
		{
			using (_playersLock.EnterScope())
			{
				_activePlayers.Remove(player);
			}
			_device?.MasterMixer.RemoveComponent(player);
		};



		return Task.FromResult<ISound>(new PlaybackHandle(sound, player));
	}

	public Task StopSound(ISound sound)
	{
		// Handles not made by PlaySound are a no-op.
		if (sound is not PlaybackHandle handle)
			return Task.CompletedTask;
		handle.Player.Stop();
		return Task.CompletedTask;
	}

	public Task StopAllSounds()
	{
		using (_playersLock.EnterScope())
		{
			foreach (var player in _device!.MasterMixer.Components.OfType<SoundFlowPlayer>())
			{
				_device.MasterMixer.RemoveComponent(player);
				_activePlayers.Remove(player);
			}
		}
		return Task.CompletedTask;
	}

	void AcquireEngine()
	{
		using (_engineLock.EnterScope())
		{
			// Only the first instance creates the engine and starts the device; later ones just
			// add to the count.
			if (_audioEngine is null)
			{
				var engine = new MiniAudioEngine();
				_device = engine.InitializePlaybackDevice(null, _format);
				_device.Start();
				_audioEngine = engine;
			}
			_engineRefCount++;
		}
	}

	void ReleaseEngine()
	{
		using (_engineLock.EnterScope())
		{
			_engineRefCount--;
			// The device is disposed before the engine that created it.
			if (_engineRefCount == 0 && _audioEngine is not null)
			{
				_device?.Dispose();
				_device = null;
				_audioEngine.Dispose();
				_audioEngine = null;
			}
		}
	}

	public void Dispose()
	{
		if (_disposed)
			return;
		_disposed = true;
		// Players leave the mixer before ReleaseEngine may dispose the device.
		StopAllSounds();
		ReleaseEngine();
	}

}

internal class PlaybackHandle : ISound
{
	public PlaybackHandle(Sound sound, SoundFlowPlayer player)
	{
		Sound = sound;
		Player = player;
	}

	public Sound Sound { get; }
	public SoundFlowPlayer Player { get; }
}
