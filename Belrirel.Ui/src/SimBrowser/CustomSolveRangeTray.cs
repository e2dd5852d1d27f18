using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Ui.Features.SimBrowser;

/// <summary>The ranges of a custom solve's players at the node on screen, as the solve's tray shows them.</summary>
public sealed class CustomSolveRangeTray
{
    public IReadOnlyDictionary<AbsolutePosition, Dictionary<string, float>> Ranges { get; private set; } =
        new Dictionary<AbsolutePosition, Dictionary<string, float>>();

    public Task PayloadUpdated(GameState gameState)
    {
        Ranges = gameState.Players.ToDictionary(player => player.AbsolutePosition, player => player.ComboRange);
        return Task.CompletedTask;
    }
}
