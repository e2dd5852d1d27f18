/*
 * A replayable hand as a list of game-state snapshots, starting empty.
 */
namespace Belrirel.Core.Models.Drill;

public class DrillReplayerHand
{
    public List<DrillReplayerGameStates> GameStates { get; set; } = new();
}
