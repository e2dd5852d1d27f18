/*
 * Kinds of drill, from normal play to preflop training.
 */
namespace Belrirel.Core.Drills.Models;

public enum DrillType
{
    Normal,
    QuickPlay,
    Leaderboard,
    PreflopTrainer
}
