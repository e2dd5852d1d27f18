using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SoundFlow.Components;
using SoundFlow.Providers;
using Belrirel.Ui.Shared.UserConfiguration;
using SoundFlow.Backends.MiniAudio;
using SoundFlow.Enums;
using SoundFlowPlayer = SoundFlow.Components.SoundPlayer;

namespace Belrirel.AvaloniaControls.SoundPlayer;

public class SoundPlayer : ISoundPlayer, IDisposable
{
	readonly ISoundCache _soundCache;
	static MiniAudioEngine? _audioEngine;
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

	public ISound PlaySound(Sound sound)
	{
		// Callers get null, not a handle, when sound is off or this player is disposed.
		if (!UserConfig.Settings.Sound.IsEnabled || _disposed)
			return null!;

		var source = new AssetDataProvider(_soundCache.GetSoundBytes(sound))
		{
		};

		var player = new SoundFlowPlayer(source)
		{
			Name = sound.ToString(),
		};

		// The 0–100 volume setting maps to 0–1 (50 becomes 0.5). It is set on the master mixer, so
		// it changes every sound that is playing.
		Mixer.Master.Volume = UserConfig.Settings.Sound.Volume / 100f;
		Mixer.Master.ConnectInput(player);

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
				// Takes the same lock as the add in PlaySound, so the list changes one thread at a
				// time.
				_activePlayers.Remove(player);
			}
			Mixer.Master.DisconnectInput(player);
		};



		return new PlaybackHandle(sound, player);
	}

	public void StopSound(ISound sound)
	{
		// Handles not made by PlaybackHandle are ignored.
		if (sound is not PlaybackHandle handle)
			return;
		handle.Player.Stop();
	}

	public void StopAllSounds()
	{
		using (_playersLock.EnterScope())
		{
			foreach (var player in Mixer.Master.Inputs.OfType<SoundFlowPlayer>())
			{
				Mixer.Master.DisconnectInput(player);
				_activePlayers.Remove(player);
			}
		}
	}

	void AcquireEngine()
	{
		using (_engineLock.EnterScope())
		{
			// Created only by the first acquire after the count reaches zero.
			_audioEngine ??= new MiniAudioEngine(44100, Capability.Playback, SampleFormat.F32, 1);
			_engineRefCount++;
		}
	}

	void ReleaseEngine()
	{
		using (_engineLock.EnterScope())
		{
			_engineRefCount--;
			// Only the release that brings the count to zero disposes the engine. Setting it to
			// null lets a later acquire make a new one.
			if (_engineRefCount == 0 && _audioEngine is not null)
			{
				_audioEngine.Dispose();
				_audioEngine = null;
			}
		}
	}

	public void Dispose()
	{
		if (_disposed)
			return;
		// Set first so a second Dispose returns early and cannot lower the engine count twice.
		_disposed = true;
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
