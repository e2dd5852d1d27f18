// Stand-in for Avalonia.Controls.MediaPlayer.Abstractions, which no registry here serves: the media player contract, with no members, as Avalonia.Controls.Media's XpfMediaPlayer implements none.
namespace Avalonia.Controls.MediaPlayer.Abstractions;

public interface IMediaPlayer;
