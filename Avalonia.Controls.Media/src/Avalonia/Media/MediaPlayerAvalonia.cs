/*
 * Declares two public option enums: media load behavior and storage-source priority.
 */
namespace Avalonia.Media;

public enum MediaPlayerLoadedBehavior
{
	AutoPlay,
	Manual
}

public enum StorageFileSourcePriority
{
	StreamFirst,
	UriFirst
}
