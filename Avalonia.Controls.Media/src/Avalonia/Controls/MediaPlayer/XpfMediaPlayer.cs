/*
 * Declares an obsolete, empty-bodied media player type implementing the player interface.
 */
using System;
using Avalonia.Controls.MediaPlayer.Abstractions;

namespace Avalonia.Controls.MediaPlayer;

[Obsolete]
public class XpfMediaPlayer : IMediaPlayer;
