// Stand-in for Avalonia.Controls.MediaPlayer.Abstractions, which no registry here serves: the media player contract, with no members, as 004's XpfMediaPlayer implements none.
namespace Avalonia.Controls.MediaPlayer.Abstractions;

public interface IMediaPlayer;
