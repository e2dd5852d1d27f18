/*
 * Names seven internal commands, Start through Step, as enum constants.
 */
namespace Avalonia.Media;

internal enum HandlerCommand
{
	Start,
	Dispose,
	Clear,
	Pause,
	Resume,
	Update,
	Step
}
